/*
 * Holds one mission goal as a command string plus a remaining count. done lowers the count and
 * marks the goal finished at zero or below, and ToString gives player-facing text, preferring
 * override text passed to the constructor.
 */
using System;

namespace Hypno
{
    public class Objective
    {
        private string obj;
        public int count;
        private string overText;

        private bool finished = false;
        public bool hidden = false;
        public bool recorded = false;

        public Objective(string o, int c)
        {
            obj = o;
            count = c;
        }

        public Objective(string o, int c, string text)
        {
            obj = o;
            count = c;
            overText = text;
        }

        /// <summary>
        /// Generated text exists only for brand goals and for kill goals whose victim is anyone;
        /// anything else returns an empty string. For example, kill anyone wPistol wAnyone with
        /// count 1 gives Cause 1 death using a pistol, and wAnything gives Cause 3 deaths. with no
        /// singular form.
        /// </summary>
        public override string ToString()
        {
            string s = "";
            string withWhat = "";

            if (overText != null)
                return overText;

            if(obj.Split(' ')[0] == "kill")
            {
                if(obj.Split(' ')[1] == "anyone")
                {
                    if(obj.Split(' ')[2] == "wAnything")
                        s = "Cause "+count+" deaths.";
                    if (obj.Split(' ')[2] == "wBottle")
                        withWhat = "using a bottle";
                    if (obj.Split(' ')[2] == "wPistol")
                        withWhat = "using a pistol";
                    if (obj.Split(' ')[2] == "wKnife")
                        withWhat = "using a knife";
                    if (obj.Split(' ')[2] == "wBat")
                        withWhat = "using a bat";
                    String plural = "s";
                    if (count == 1) plural = "";
                    if (withWhat != "") s = "Cause " + count + " death" + plural + " " + withWhat;
                }
            }

            if (obj.Split(' ')[0] == "brand")
            {
                string noun = "people";
                if (count == 1) noun = "person";
                s = "Brand " + count+ " "+ noun;
            }

            return s;
        }

        public string getObj()
        {
            return obj;
        }

        /// <summary>
        /// Later calls keep lowering count below zero, but finished stays true, so completion
        /// cannot be undone.
        /// </summary>
        public void done()
        {
            count -= 1;
            if (count <= 0)
            {
                finished = true;
            }
        }

        public bool isComplete()
        {
            return finished;
        }

    }
}
