/*
 * Builds a tree of named options in which a node's children are kept unique by name, and universal
 * options registered on a node are added as children of each child it has. Every add call reruns
 * fillUnivs, which passes each universal to each child through addOption. That child then reruns
 * its own fillUnivs, so its universals reach its children too. The same universal instance is
 * added to every child, so all of them share its sub options.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hypno
{
    public class IntentionNode
    {
        /// <summary>
        /// The node's identity: Equals and GetHashCode use only this name.
        /// </summary>
        public string Name;
        private List<IntentionNode> subOptions;
        private List<IntentionNode> univOptions;
        /// <summary>
        /// Filled only by the overloads that take an invReq; a later node with the same name is
        /// rejected even if its requirements differ.
        /// </summary>
        public List<string> invRequirements = new List<string>();
        public string qWord = "";


        public IntentionNode(string n)
        {
            this.Name = n;
            this.subOptions = new List<IntentionNode>();
            this.univOptions = new List<IntentionNode>();
            
        }

        /// <summary>
        /// Returns true when a child was added and false when a child with this name already
        /// existed; fillUnivs runs in both cases.
        /// </summary>
        public bool addOption(string o)
        {
            bool tf;
            if (this.subOptions.Contains(new IntentionNode(o)))
                tf = false;
            else
            {
                tf = true;
                this.subOptions.Add(new IntentionNode(o));
            }
            fillUnivs();
            return tf;
        }

        public bool addOption(string o, string invReq)
        {
            bool tf;
            IntentionNode temp = new IntentionNode(o);
            temp.invRequirements.Add(invReq);
            if (this.subOptions.Contains(temp))
                tf = false;
            else
            {
                tf = true;
                this.subOptions.Add(temp);
            }
            fillUnivs();
            return tf;
        }

        /// <summary>
        /// Adds the given instance itself, so the caller and the tree share it.
        /// </summary>
        public bool addOption(IntentionNode n)
        {
            bool tf;
            if (this.subOptions.Contains(n))
                tf = false;
            else
            {
                tf = true;
                this.subOptions.Add(n);
            }
            fillUnivs();
            return tf;
        }

        /// <summary>
        /// Appends with no name check, unlike the node overload, so the same name can appear twice
        /// among the universals.
        /// </summary>
        public void addSubUniversal(string o, string invReq)
        {
            IntentionNode temp = new IntentionNode(o);
            temp.invRequirements.Add(invReq);
            univOptions.Add(temp);
            fillUnivs();
        }

        public void addSubUniversal(string o)
        {
            univOptions.Add(new IntentionNode(o));
            fillUnivs();
        }

        public bool addSubUniversal(IntentionNode n)
        {
            if (this.univOptions.Contains(n))
                return false;
            else
            {
                univOptions.Add(n);
                fillUnivs();
                return true;
            }
        }

        /// <summary>
        /// Depth is counted along the first child only: a leaf gives 1, and root -&gt; a -&gt; b
        /// gives 3.
        /// </summary>
        public int getLevels()
        {
            int levels = 1;
            if (this.subOptions.Count > 0)
            {
                levels += this.subOptions[0].getLevels();
            }
            return levels;
        }

        private void fillUnivs()
        {
            foreach(IntentionNode univ in univOptions)
            {
                foreach(IntentionNode n in subOptions)
                {
                    n.addOption(univ);
                }
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it skip fillUnivs.
        /// </summary>
        public List<IntentionNode> getSubList()
        {
            return this.subOptions;
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }


        /// <summary>
        /// Two nodes are equal when their names match, whatever their options or requirements;
        /// List.Contains relies on this for the uniqueness checks.
        /// </summary>
        public override bool Equals(Object o)
        {
            IntentionNode n = (IntentionNode)o;
            if(this.Name==n.Name)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Searches direct children only and returns null when no name matches.
        /// </summary>
        public IntentionNode findNode(string finder)
        {
            foreach(IntentionNode n in this.subOptions)
            {
                if(n.Name==finder)
                {
                    return n;
                }
            }
            return null;
        }
    }
}
