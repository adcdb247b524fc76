/*
 * Drives a column-based menu that builds a person's queue of intentions and turns each one into
 * command strings. Column 0 holds up to four intention slots. Confirming a slot opens column 1
 * with the root node's children. Each later column is built by fill from the IntentionNode tree:
 * placeholder children expand into mission targets or guards, and deeper choices are filtered by
 * the slot's inventory. affirm and deny move between columns by pushing and popping parallel
 * per-level lists (Intents, selected, numSelectables, levelStart, start, end), which must stay the
 * same length. When the last column is confirmed, calcFullIntents turns the chosen labels into
 * entries of fullIntentions and keyIntentions before the columns are unwound, while update paces
 * input and runs the opening animation that Draw renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hypno {
    public class BrandMenu {
        /// <summary>
        /// Displayed entries of each open column, indexed by level; an entry starting with "%"
        /// carries a one-digit color code before the name, and one starting with "&lt;" is a
        /// placeholder or special action.
        /// </summary>
        List<List<string>> Intents = new List<List<string>> ();
        float width, height;
        Vector2 position;
        string headerFont, regFont;
        /// <summary>
        /// Selected row of each open column, pushed by fill and popped by deny in step with
        /// Intents.
        /// </summary>
        public List<int> selected = new List<int> ();
        /// <summary>
        /// Selectable count of each column; Draw and moveSelected use it instead of the Intents
        /// count, so both must agree.
        /// </summary>
        public List<int> numSelectables = new List<int> ();
        public int level;
        /// <summary>
        /// Horizontal offset of each column: 125 for column 0, 405 for column 1 and 625 for every
        /// deeper column, which can share that spot because Draw shows only columns 0, 1 and the
        /// current one.
        /// </summary>
        List<float> levelStart = new List<float> ();
        string pName;
        public bool Visible;
        /// <summary>
        /// Milliseconds since the last accepted selection move, capped near 1000 by update.
        /// </summary>
        float menuTimer;
        IntentionNode root;
        string question;
		List<string> baseInv;
        /// <summary>
        /// Set by deny when backing out of a column 0 that holds only the placeholder, as a signal
        /// to the owner; nothing here resets it.
        /// </summary>
        public bool qCleanUp = false;
        bool animating;

        /// <summary>
        /// First and last visible rows of each column's four-row scroll window, adjusted during
        /// Draw.
        /// </summary>
        List<int> start = new List<int>();
        List<int> end = new List<int>();
        /// <summary>
        /// Limit on column-0 slots, counting the trailing "&lt;Add Intention&gt;" placeholder.
        /// </summary>
        int maxIntents = 4;

        /// <summary>
        /// Command list for each completed slot, written by calcFullIntents and returned by
        /// getFinal.
        /// </summary>
        List<List<string>> fullIntentions = new List<List<string>> ();
        /// <summary>
        /// Short key lists per slot, each key built here ending in "#0", returned by getKeyIntents.
        /// </summary>
        List<List<string>> keyIntentions = new List<List<string>> ();
        /// <summary>
        /// Item list per slot. Slot 0 starts as a copy of the base inventory, and each new slot
        /// copies the slot it follows. Travel purchases are added here, so later slots can meet
        /// inventory requirements.
        /// </summary>
        List<List<string>> inventory = new List<List<string>> ();

        //Stuff for animations
        float animTimer = 0.0f;
        /// <summary>
        /// Tile number and point picked on the map for a "&lt;Select Map Location&gt;" travel, set
        /// by giveSpecialCoordinates.
        /// </summary>
        int specialTile;
        Vector2 specialCoords;

        /// <summary>
        /// Places the panel 5 pixels past both screen edges and seeds column 0 through fill while
        /// level still holds its default 0; pName is set afterward, which column 0 does not read.
        /// </summary>
        public BrandMenu (string name, IntentionNode rootIntent, List<string> baseInventory) {
            width = Game1.screenWidth + 10;
            height = 256;
            position = new Vector2(-5, Game1.screenWidth / 3 - 128 - 5);
            headerFont = "Courier New 20 Bold";
            regFont = "Courier New 20";
            root = rootIntent;
            fill ();
            pName = name;
            Visible = false;
            level = 0;

            // Slot 0's inventory and baseInv are separate copies, so purchases recorded in
            // inventory never alter baseInv, which deny uses to reset slot 0.
            inventory.Add(new List<string>(baseInventory));
			baseInv = new List<string> (baseInventory);
        }
        /// <summary>
        /// Positive y increments the selected row and negative y decrements it, at most once per
        /// 300 ms of menuTimer and never while animating. Above level 0 the row wraps: with 3
        /// entries, row 2 plus one becomes 3 and then 0, and row 0 minus one becomes 2. At level 0,
        /// moving past the last slot clamps to it, and negative y leaves the row unchanged.
        /// </summary>
        public void moveSelected (float y) {
            if (animating)
                return;
            if (menuTimer > 300) {
                    if (y > 0) {
                        if (selected [level] <= numSelectables [level] - 1)
                            selected [level] = selected [level] + 1;
                        if (selected [level] >= numSelectables [level] && level != 0)
                            selected [level] = 0;
                        if (level == 0 && selected [level] >= numSelectables [level])
                            selected [level] = numSelectables [level] - 1;
                    }
                    if (y < 0) {
                        if (selected [level] >= 0 && level != 0)
                            selected [level] = selected [level] - 1;
                        if (selected [level] < 0 && level != 0)
                            selected [level] = numSelectables [level] - 1;
                    }
                    // Resetting the timer enforces the 300 ms gap before the next accepted move.
                    menuTimer = 0;
            }
        }
        /// <summary>
        /// Collapses the panel to zero height and shifts it down by half its full height, so update
        /// grows it back around the same centre and then runs the 500 ms brand overlay.
        /// </summary>
        public void startAnim () {
            animating = true;
            height = 0;
            position.Y += 128;
        }
        /// <summary>
        /// Confirms the current entry and returns a command for the caller, which is empty except
        /// for special selections. Levels 0 and 1 always open a deeper column. Past them it keeps
        /// descending while level is below getLevels of the chosen level-1 node, and otherwise
        /// completes the intention. For example, if getLevels returns 3, confirming at level 2
        /// opens column 3 and confirming at level 3 completes.
        /// </summary>
        public string affirm () {
            string action = "";

            if (animating)
                return action;

            // Entries starting with "<" above level 0 are special actions handled by
            // SpecialSelection instead of opening a column; at level 0 "<Add Intention>" falls
            // through and opens column 1.
            if (Intents [level] [selected [level]].StartsWith ("<") && level > 0) {
                action = SpecialSelection (Intents [level] [selected [level]]);
                return action;
            }
            if (level < 2 || level < root.findNode(Intents[1][selected[1]]).getLevels()) {
                level++;
                fill ();
            } else {
                //Do effect onto the first menu
                Intents[0][selected[0]] = Intents[1][selected[1]];
                // calcFullIntents must run before the deny loop, because it reads the selections
                // in columns 1 to 3 that deny pops.
                calcFullIntents(selected[0]);
                // Each deny call here sees a level above 0, so it only pops columns and never
                // reaches the level-0 removal branch.
                while (level > 0) {
                    deny();
                }
                  //Create another intention
                if (numSelectables[0] < maxIntents && Intents[0][numSelectables[0] - 1] != "<Add Intention>") {
                    // A placeholder slot is added only when there is room and the last slot is not
                    // already one; the new slot's inventory copies the slot just completed,
                    // purchases included, and the selection moves onto it.
                    numSelectables[0] += 1;
                    Intents[0].Add("<Add Intention>");
                    inventory.Add(new List<string>(inventory[selected[0]]));
                    if (selected[0] < numSelectables[0] - 1) {
                        selected[0] += 1;
                    }
                }

                } 
            return action;
        }

        /// <summary>
        /// Hides the menu and returns "sel location" for "&lt;Select Map Location&gt;"; any other
        /// label returns an empty string and changes nothing. The picked point comes back through
        /// giveSpecialCoordinates.
        /// </summary>
        private string SpecialSelection(string action) {
            string selString = "";

            if (action == "<Select Map Location>") {
                Visible = false;
                selString = "sel location";
            }

            return selString;
        }

        /// <summary>
        /// Backs out one step. At level 0 it removes an intention. Above level 0 it pops the
        /// deepest column from all six per-level lists and recomputes the header question for the
        /// new current column.
        /// </summary>
        public void deny () {
            if (level == 0) {
                // With only the placeholder left there is nothing to remove, so the owner is
                // signalled through qCleanUp instead.
                if (numSelectables [0] <= 1 && Intents[0][0] == "<Add Intention>") {
                    qCleanUp = true;
                } else {
                    // When all four slots hold real intentions there is no trailing placeholder.
                    // The selected slot is turned back into one in place, its inventory is reset
                    // from the slot before it (or from baseInv for slot 0), and the last stored
                    // command lists are dropped.
                    if (numSelectables[0] == maxIntents && Intents[0][maxIntents - 1] != "<Add Intention>") {
                        fullIntentions.RemoveAt(fullIntentions.Count - 1);
                        keyIntentions.RemoveAt(keyIntentions.Count - 1);
                        if (selected[0] > 0)
                            inventory[selected[0]] = new List<string>(inventory[selected[0] - 1]);
                        else
                            inventory[selected[0]] = new List<string>(baseInv);
                        Intents[0][selected[0]] = "<Add Intention>";
                    } else {
                        // Otherwise the selection steps back one slot, the originally selected
                        // entry is removed, and the entry before it becomes the placeholder, with
                        // its inventory reset as above and the last stored command lists dropped.
                        // For example, slots [Kill, Travel, placeholder] with slot 2 selected
                        // become [Kill, placeholder] with slot 1 selected.
                        numSelectables[0] -= 1;
                        selected[0] -= 1;
                        selected.RemoveRange(1, selected.Count - 1);
                        inventory.RemoveAt(selected[0] + 1);
                        fullIntentions.RemoveAt(fullIntentions.Count - 1);
                        keyIntentions.RemoveAt(keyIntentions.Count - 1);
                        if (selected[0] > 0)
                            inventory[selected[0]] = new List<string>(inventory[selected[0] - 1]);
                        else
                            inventory[selected[0]] = new List<string>(baseInv);
                        Intents[0].RemoveAt(selected[0] + 1);
                        Intents[0][selected[0]] = "<Add Intention>";
                    }
                }

            }
			if (level > 0) {
            level--;
            Intents.RemoveAt (Intents.Count - 1);
            selected.RemoveAt (selected.Count - 1);
            numSelectables.RemoveAt (numSelectables.Count - 1);
            levelStart.RemoveAt (levelStart.Count - 1);
            start.RemoveAt(start.Count - 1);
            end.RemoveAt(end.Count - 1);
            // Walks from the root along the selections in columns 1 through the new level minus
            // one to find the node whose qWord titles the current column. A name that is not in
            // the tree but is found among mission targets falls back to the last found node's
            // "<Mission Targets>" child. At level 0 or 1 the loop does not run and the root's
            // qWord is used.
            IntentionNode curNode = root;
            IntentionNode lastNode = root;


            for (int i = 1; i < level; i++) {
                curNode = curNode.findNode(Intents[i][selected[i]]);
                if (curNode != null)
                    lastNode = curNode;
                if (curNode == null && MissionControl.missionTargets.findNode(Intents[i][selected[i]]) != null) {
                    curNode = lastNode.findNode ("<Mission Targets>");
                }
            }
            question = curNode.qWord;
			}
        }

        /// <summary>
        /// menuTimer grows only while below 1000, so it stays bounded yet still clears the 300 ms
        /// threshold that moveSelected checks.
        /// </summary>
        public void update (GameTime gameTime) {
            if (menuTimer < 1000)
                menuTimer += gameTime.ElapsedGameTime.Milliseconds;
            // While growing, height rises twice as fast as the panel moves up, which keeps its
            // centre fixed. At about 16 ms per frame it gains 32 pixels and rises 16, reaching 256
            // in roughly 128 ms.
            if (height < 256) {
                height += (float)gameTime.ElapsedGameTime.TotalMilliseconds * 2;
                position.Y -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            // Once at full size during the brand animation, height and position snap to their
            // exact resting values to undo overshoot, and animTimer then runs for 500 ms before
            // input is accepted again.
            if (height >= 256 && animating) {
                height = 256;
                position.Y = Game1.screenWidth / 3 - 128 - 5;
                animTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (animTimer > 500) {
                    animating = false;
                    animTimer = 0;
                }
            }
        }

        /// <summary>
        /// Builds the column for the current level and pushes one element onto each per-level list,
        /// so callers must set level first. Level 0 gets the single placeholder, level 1 the root's
        /// children, and level 2 the chosen category's children. Deeper levels get the children of
        /// the node reached by walking the earlier selections.
        /// </summary>
        public void fill () {
            selected.Add (0);
            if (level == 0) {
                levelStart.Add (125);
                Intents.Add (new List<string> ());
                numSelectables.Add (1);

                start.Add(0);
                end.Add(3);

                Intents [level].Add ("<Add Intention>");
            }
            if (level == 1) {
                levelStart.Add (405);
                Intents.Add (new List<string> ());
                foreach (IntentionNode n in root.getSubList ()) {
                    Intents [level].Add (n.Name);
                }
                numSelectables.Add (root.getSubList ().Count);

                start.Add(0);
                end.Add(3);
            }
            if (level == 2) {
                levelStart.Add (625);
                Intents.Add (new List<string> ());
                // The header question for column 2 comes from the category chosen in column 1.
                question = root.findNode (Intents [1][selected [1]]).qWord;
                bool hasTargets = false;
                bool hasGuards = false;
                foreach (IntentionNode n in root.findNode (Intents [1][selected [1]]).getSubList ()) {
                    // The "<Mission Targets>" and "<Guards List>" children are not shown
                    // themselves but are expanded below into people.
                    if (n.Name == "<Mission Targets>") {
                        hasTargets = true;
                    } else if (n.Name == "<Guards List>") {
                        hasGuards = true;
                    } else
                        Intents [level].Add (n.Name);
                }
                // The count starts from all children, placeholders included; each expanded
                // placeholder subtracts one and each added person adds one. For example, children
                // Passerby and "<Mission Targets>" with two targets other than this person give 2
                // - 1 + 2 = 3.
                numSelectables.Add (root.findNode (Intents [1][selected [1]]).getSubList ().Count);

                if (hasTargets) {
                    numSelectables [level] -= 1;
                    foreach (IntentionNode node in MissionControl.missionTargets.getSubList()) {
                        // The menu's own person is left out of target lists. Targets found in
                        // missionTargetsList get a "%" and color digit prefix so Draw can color
                        // them.
                        if (node.Name != pName) {
                            int nColor = -1;
                            foreach (Person p in MissionControl.missionTargetsList) {
                                if (p.getName() == node.Name)
                                    nColor = p.myColor;
                            }
                            if (nColor >= 0)
                                Intents[level].Add("%" + nColor + node.Name);
                            else
                                Intents[level].Add(node.Name);

                            numSelectables[level] += 1;
                        }
                    }
                }
                if (hasGuards) {
                    numSelectables[level] -= 1;
                    foreach (Person p in MissionControl.guardsList) {
                        if (p.getName() != pName) {
                            Intents[level].Add("%" + p.myColor + p.getName());
                            numSelectables[level] += 1;
                        }
                    }
                    // "%5Any Guard" is offered only when at least one guard exists.
                    if (MissionControl.guardsList.Count > 0) {
                        Intents[level].Add("%5Any Guard");
                        numSelectables[level] += 1;
                    }
                }


                start.Add(0);
                end.Add(3);
            }
            if (level >= 3) {
                levelStart.Add(625);
                Intents.Add(new List<string>());

                // Walks the tree along the selections in columns 1 to level minus one, where
                // entries that are not tree nodes are people. A mission target, matched with or
                // without its two-character color prefix, leads to the last found node's "<Mission
                // Targets>" child, or failing that its "<Guards List>" child. A guard name or
                // "%5Any Guard" leads to "<Guards List>".
                IntentionNode curNode = root;
                IntentionNode lastNode = root;
                for (int i = 1; i < level; i++) {
                    curNode = curNode.findNode(Intents[i][selected[i]]);
                    if (curNode != null)
                        lastNode = curNode;

                    // Guard names are rebuilt in their displayed form, prefix included, so they
                    // compare equal to the column entries.
                    List<string> guardNames = new List<string> ();
                    foreach (Person p in MissionControl.guardsList) {
                        guardNames.Add("%" + p.myColor + p.getName());
                    }
                    guardNames.Add ("%5Any Guard");

                    if (curNode == null && (MissionControl.missionTargets.findNode(Intents[i][selected[i]].Substring(2, Intents[i][selected[i]].Length - 2)) != null || MissionControl.missionTargets.findNode (Intents [i] [selected [i]]) != null)) {
                        curNode = lastNode.findNode ("<Mission Targets>");
                        if(curNode == null)
                            curNode = lastNode.findNode("<Guards List>");
                    }else if(curNode == null && guardNames.Contains(Intents[i][selected[i]])) {
                        curNode = lastNode.findNode("<Guards List>");
                    }
                }
                question = curNode.qWord;
                bool hasTargets = false;
                bool hasGuards = false;
                foreach (IntentionNode n in curNode.getSubList()) {
                    if (n.Name == "<Mission Targets>") {
                        hasTargets = true;
                    } else if (n.Name == "<Guards List>") {
                        // At this depth, guards are offered only if any exist, and "Any Guard" is
                        // then always appended after them.
                        if (MissionControl.guardsList.Count > 0)
                            hasGuards = true;
                    } else {
                        // Ordinary children are shown only when the selected slot's inventory
                        // meets their requirements.
                        if (checkInventory (n))
                            Intents [level].Add (n.Name);
                    }
                }
                // Here the count starts from the entries actually added, so placeholders need no
                // subtraction.
                numSelectables.Add(Intents[level].Count);

                if (hasTargets) {
                    foreach (IntentionNode node in MissionControl.missionTargets.getSubList()) {
                        if (node.Name != pName) {
                            int nColor = -1;
                            foreach (Person p in MissionControl.missionTargetsList) {
                                if (p.getName() == node.Name)
                                    nColor = p.myColor;
                            }
                            if (nColor >= 0)
                                Intents[level].Add("%" + nColor + node.Name);
                            else
                                Intents[level].Add(node.Name);

                            numSelectables[level] += 1;
                        }
                    }
                }
                if (hasGuards) {
                    foreach (Person p in MissionControl.guardsList) {
                        if (p.getName() != pName) {
                            Intents[level].Add("%" + p.myColor + p.getName());
                            numSelectables[level] += 1;
                        }
                    }
                        Intents[level].Add("%5Any Guard");
                        numSelectables[level] += 1;
                }

                start.Add(0);
                end.Add(3);

                // A column whose only option is "Do Nothing" or "Get Nothing" is confirmed at
                // once, so the player never stops on it; this goes through affirm and may open
                // further columns or complete the intention.
                if (numSelectables[level] == 1 && (Intents[level][0] == "Do Nothing" || Intents[level][0] == "Get Nothing")) {
                    affirm();
                }
            }
        }

        /// <summary>
        /// Checks a node's requirements against the selected slot's inventory. Every plain
        /// requirement must be present. If any requirements start with "#", at least one of them
        /// must have the text after its "#" present. For example, ["#Pistol", "#Knife"] passes with
        /// a Knife alone, ["Knife"] needs a Knife, and a node with no requirements passes.
        /// </summary>
        private bool checkInventory (IntentionNode n) {
            List<string> normalInvReqs = new List<string>();
            List<string> specialInvReqs = new List<string>();

            foreach (string s in n.invRequirements) {
                if (s.StartsWith("#")) {
                    specialInvReqs.Add(s);
                }
                else {
                    normalInvReqs.Add(s);
                }
            }

            bool lookAtSpecials = false;
            foreach (string s in normalInvReqs) {
                if (!inventory[selected[0]].Contains(s))
                    return false;
            }
            

            if (specialInvReqs.Count == 0)
                return true;

            foreach (string s in specialInvReqs) {
                if (inventory[selected[0]].Contains(s.Split('#')[1]))
                    lookAtSpecials = true;
            }
            if (lookAtSpecials)
                return true;

            return false;
        }

        /// <summary>
        /// Translates the labels chosen in columns 1 to 3 into a command list for the slot at
        /// index, plus a key list summarizing it. The column-1 label picks the branch; column 2
        /// usually names a destination, target or kind, and column 3 a method or item. Named people
        /// are resolved through checkMissionTargets into "target missionIndex#personIndex" followed
        /// by "wait forTarget".
        /// </summary>
        public void calcFullIntents (int index) {
            string type;
            string action = "";
            string loc;
            List<string> intention = new List<string>();
            List<string> keyIntents = new List<string>();

            if (Intents [1][selected [1]] == "Travel") {
                type = Intents [2][selected [2]];
                loc = Intents [3][selected [3]];
                action = "goto ";
                if (type == "The Bar")
                    action += "Bar";
                if (type == "The Shopping Mall")
                    action += "ShoppingMall";
                if (type == "The Grocery Store")
                    action += "GroceryStore";
                if (type == "The Offices")
                    action += "Offices";
                if (type == "The Gun Store")
                    action += "GunStore";
                if (type == "The Liquor Store")
                    action += "LiquorStore";
                if (type == "The Movie Theater")
                    action += "MovieTheater";
                if (type == "The Sports Store")
                    action += "SportsStore";
                if (type == "Restaurant")
                    action += "Restaurant";
                if (type == "The Office Store")
                    action += "OfficeStore";
                if (type == "The Shipping Depot")
                    action += "ShippingDepot";
                if (type == "Home")
                    action += "Home";

                //Create first and second
                keyIntents.Add(action + "#0");
                intention.Add(action);
                intention.Add("enter");

                // A map-picked location replaces both the key and the commands with a tile step
                // and a coordinate step, built from the values set by giveSpecialCoordinates.
                if (type == "<Select Map Location>") {
                    keyIntents.Clear();
                    intention.Clear();

                    keyIntents.Add("goto Somewhere#0");
                    intention.Add("goto CustomT," + specialTile);
                    intention.Add("goto Custom,"+specialCoords.X + "," + specialCoords.Y);
                }
                

                //Check if we need a item
                action = "";
                if (loc == "Buy Liquor")
                    action = "Alcohol";
                if (loc == "Buy Pistol")
                    action = "Pistol";
                if (loc == "Buy Beer")
                    action = "Alcohol";
                if (loc == "Buy Groceries")
                    action = "Groceries";
                if (loc == "Buy Baseball Bat")
                    action = "Bat";
                if (loc == "Buy Knife" || loc == "Steal Knife")
                    action = "Knife";
                if (loc == "Buy Stapler")
                    action = "Stapler";
                if (loc == "Buy Broom")
                    action = "Broom";
                if (loc == "Pickup Package")
                    action = "Package";

                // A purchase appends a buy command and records the item in this slot's inventory
                // right away, so deeper columns and the next slot's copy see it.
                if (action != "") {
                    intention.Add("buy " + action);
                        inventory[selected[0]].Add(action);
                    
                }
            }
            if (Intents [1][selected [1]] == "Kill") {
                type = Intents [2][selected [2]];
                loc = Intents [3][selected [3]];
                // Self gets a "kill self" key and any other target "kill target". The weapon label
                // then adds a w-prefixed suffix, and an unknown weapon leaves the trailing space
                // with no suffix.
                if (type != "Self") {
                    action = "kill target ";
                    keyIntents.Add("kill target#0");
                } else {
                    action = "kill self ";
                    keyIntents.Add("kill self#0");
                }
                if (loc == "Hands")
                    action += "wHands";
                if (loc == "Pistol")
                    action += "wPistol";
                if (loc == "Bottle")
                    action += "wBottle";
                if (loc == "Baseball Bat")
                    action += "wBat";
                if (loc == "Knife")
                    action += "wKnife";
                if (loc == "Stapler")
                    action += "wStapler";
                if (loc == "Broken-off Broom")
                    action += "wBroom";

                // Generic targets become wait commands; named people are handled by the mission
                // loop below.
                if (type == "Passerby") {
                    intention.Add("wait passerBy");
                }
                if (type == "%2Any Mission Target") {
                    intention.Add("wait missionTarget");
                }
                if (type == "%5Any Guard") {
                    intention.Add("wait guard");
                }

                // Each current mission that holds a person with this name adds a target and wait
                // pair, so a name found in two missions adds two pairs.
                for (int i = 0; i < MissionControl.curMissions.Count; i++) {
                    int foundTarget = checkMissionTargets(MissionControl.curMissions[i], type);
                    if (foundTarget != -1) {
                        intention.Add("target " + i + "#" + foundTarget);
                        intention.Add("wait forTarget");
                    }
                }

                // The attack is followed by a fixed 4000 ms wait and then detarget.
                intention.Add(action);
                intention.Add("wait #4000");
                intention.Add("detarget");
            }
            if (Intents [1][selected [1]] == "Wait") {
                int delay = 0;
                type = Intents [2][selected [2]];
                action = Intents [3][selected [3]];
                // The label becomes seconds and then milliseconds: "5 minutes" gives 300, then
                // 300000, so the command is "wait #300000". An unknown label leaves 0.
                if (type == "Time") {
                    if (action == "1 second")
                        delay = 1;
                    if (action == "5 seconds")
                        delay = 5;
                    if (action == "30 seconds")
                        delay = 30;
                    if (action == "1 minute")
                        delay = 60;
                    if (action == "5 minutes")
                        delay = 300;

                    delay *= 1000;
                    keyIntents.Add("wait#0");
                    intention.Add("wait #" + delay);
                    intention.Add("dummy");
                } 
                // "Nobody" waits 1 ms; generic and named people are waited for as in the Kill
                // branch.
                if (type == "Person") {
                    keyIntents.Add("wait#0");
                    if (action == "Nobody")
                        intention.Add("wait #1");

                    if (action == "%2Any Mission Target")
                        intention.Add("wait missionTarget");
                    if (action == "%5Any Guard")
                        intention.Add("wait guard");

                    for (int i = 0; i < MissionControl.curMissions.Count; i++) {
                        int foundTarget = checkMissionTargets(MissionControl.curMissions[i], action);
                        if (foundTarget != -1) {
                            intention.Add("target " + i + "#" + foundTarget);
                            intention.Add("wait forTarget");
                        }
                    }
                }
                if (type == "Call") {
                    keyIntents.Add("wait#0");
                    intention.Add("wait hold");
                }
            }
            if (Intents [1][selected [1]] == "Interrogate") {
                type = Intents [2][selected [2]];
                action = Intents [3][selected [3]];
                keyIntents.Add("interrogate target#0");
                if (type == "Passerby") {
                    intention.Add("wait passerBy");
                }
                if (type == "%2Any Mission Target") {
                    intention.Add("wait missionTarget");
                }
                if (type == "%5Any Guard") {
                    intention.Add("wait guard");
                }

                for (int i = 0; i < MissionControl.curMissions.Count; i++) {
                    int foundTarget = checkMissionTargets(MissionControl.curMissions[i], type);
                    if (foundTarget != -1) {
                        intention.Add("target " + i + "#" + foundTarget);
                        intention.Add("wait forTarget");
                    }
                }

                // Interrogation is issued as a kill command with the wInterrogation suffix,
                // followed by a 4000 ms wait; choosing Kill adds a bare-hands kill before
                // detarget.
                intention.Add("kill target wInterrogation");
                intention.Add("wait #4000");
                if (action == "Kill") {
                        intention.Add("kill target wHands");
                }
                intention.Add("detarget");
            }
            if (Intents [1][selected [1]] == "Distract") {
                action = "";
                type = Intents [2][selected [2]];
                loc = Intents [3][selected [3]];

                if (type == "Passerby") {
                    intention.Add("wait passerBy");
                }

                if (type == "%5Any Guard") {
                    intention.Add("wait guard");
                }

                for (int i = 0; i < MissionControl.curMissions.Count; i++) {
                    int foundTarget = checkMissionTargets(MissionControl.curMissions[i], type);
                    if (foundTarget != -1) {
                        intention.Add("target " + i + "#" + foundTarget);
                        intention.Add("wait forTarget");
                    }
                }

                if (loc == "Bribe")
                    action = "bribe";
                if (loc == "Flirt")
                    action = "flirt";
                if (loc == "Beg")
                    action = "beg";
                if (loc == "Preach")
                    action = "preach";
                if (loc == "Con")
                    action = "con";
                if (loc == "Intimidate")
                    action = "intimidate";
                if (loc == "Ask For Help")
                    action = "askhelp";
                if (loc == "Trip")
                    action = "trip";
                if (loc == "Chat")
                    action = "chat";

                // The interaction uses the "$target" placeholder. After it, the list's first
                // command is appended again: that is the wait or target step when one was added,
                // or the interaction itself otherwise. A 2000 ms wait follows.
                keyIntents.Add("interact " + action + "$target#0");
                intention.Add("interact "+action+"$target");
                intention.Add(intention[0]);
                intention.Add("wait #2000");
            }
            if (Intents [1][selected [1]] == "Surveillence") {
                // Only the Rooftop Survey option produces commands; any other choice stores empty
                // lists.
                if (Intents [2][selected [2]] == "Rooftop Survey") {
                    keyIntents.Add("readtraits#0");
                    intention.Add("enter");
                    intention.Add("goto Inside");
                    intention.Add("wait #4000");
                    intention.Add("survey");
                    intention.Add("goto Outside");
                }
            }
            // An index before the last stored entry is overwritten in place; any other index
            // appends, so the lists grow by one entry per completed slot.
            if (index < fullIntentions.Count - 1) {
                fullIntentions [index] = intention;
                keyIntentions[index] = keyIntents;
            }
            else {
                fullIntentions.Add(intention);
                keyIntentions.Add(keyIntents);
            }
        }

        /// <summary>
        /// Strips the "%" and its single color digit from a displayed name, then returns the index
        /// of the person with that name in the mission's missionPeople, or -1 when absent. For
        /// example, "%3Name" is compared as "Name".
        /// </summary>
        private int checkMissionTargets (Mission m, string t) {
            if (t.StartsWith ("%")) {
                t = t.Substring (2, t.Length - 2);
            }
            for (int i = 0; i < m.missionPeople.Count; i++) {
                if (m.missionPeople [i].getName () == t) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the stored list itself, so later menu changes are visible to the caller.
        /// </summary>
        public List<List<string>> getFinal () {
            return fullIntentions;
        }

        public List<List<string>> getKeyIntents () {
            return keyIntentions;
        }

        /// <summary>
        /// Draws nothing unless Visible. During the brand animation it shows the overlays and stops
        /// before any text. Otherwise it draws the owner's name, the current column's question and
        /// the visible rows of columns 0, 1 and the current column, scrolling each window toward
        /// its selection.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList, float scale, Vector2 camera) {
            float delta = 0.0f;
            if (Visible) {
                spriteBatch.Draw(tex.getTex("baseTexture"), position, new Rectangle(0, 0, (int)width, (int)height + 5), Color.White);
                if (animating) {
                    if (animTimer > 0)
                        spriteBatch.Draw(tex.getTex("lydia-brand-1"), new Vector2(position.X + Game1.screenWidth / 2 - 273, position.Y + 5), new Rectangle(0, 0, 546, 251), Color.White);
                    if (animTimer > 200)
                        spriteBatch.Draw(tex.getTex("lydia-brand-2"), new Vector2(position.X + Game1.screenWidth / 2 - 273, position.Y + 5), new Rectangle(0, 0, 546, 256), Color.White);
                }
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y), new Rectangle(0, 0, (int)width, 5), Color.Black);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y + height + 5), new Rectangle(0, 0, (int)width, 5), Color.Black);
                // At the very start of the animation only the panel and borders are drawn; the
                // brand image appears from the first timer tick, and text only after animating
                // ends.
                if (animating && animTimer == 0)
                    return;
                spriteBatch.Draw(tex.getTex("brand"), new Vector2(position.X + 75, position.Y + 261), new Rectangle(0, 0, 221, 71), Color.White);
                if (animating)
                    return;

                spriteBatch.DrawString (fontList[headerFont], pName, new Vector2 ((int)position.X + 10 + 75, (int)position.Y + 10), Color.Black);
                if (level >= 2) {
                    spriteBatch.DrawString (fontList[headerFont], question, new Vector2 ((int)position.X + levelStart [2] - 10, (int)position.Y + 10), Color.Black);
                }
                string text;
                Color color = Color.Black;

                // Columns 2 through level minus one are skipped, so every deeper column can share
                // the 625 offset without overlapping.
                for (int i = 0; i < level + 1; i++) {
                    if (i < 2 || i >= level) {

                        //These are the calculations for strafing the options
                        if (selected[i] > end[i]) {
                            // The window moves one row per Draw call, so a jump takes several
                            // frames. For example, with start 2 and the selection wrapped to 0,
                            // start goes to 1 and then to 0 on the next frame.
                            start[i]++;
                        }
                        if (selected[i] < start[i]) {
                            start[i]--;
                        }
                        end[i] = start[i] + 3;

                        if(i>0)
                        spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2 (position.X + levelStart[i] - 20, position.Y), new Rectangle (0, 0, 5, (int)height + 10), Color.Black);

                        // Arrows appear only when there are more than three entries: an up arrow
                        // when rows are hidden above, and a down arrow rotated by pi when rows are
                        // hidden below.
                        if (numSelectables[i] > 3) {
                            if (start[i] > 0)
                                spriteBatch.Draw(tex.getTex("arrow"), new Vector2(position.X + levelStart[i] + 110, position.Y + 25), new Rectangle(0, 0, 200, 200), Color.White, 0, new Vector2(0, 0), new Vector2(0.1f, 0.1f), SpriteEffects.None, 0);
                            if(end[i] < numSelectables[i]-1)
                                spriteBatch.Draw(tex.getTex("arrow"), new Vector2(position.X + levelStart[i]+130, position.Y + 255), new Rectangle(0, 0, 200, 200), Color.White, (float)Math.PI, new Vector2(0, 0), new Vector2(0.1f, 0.1f), SpriteEffects.None, 0);
                        }
                        for (int j = 0; j < numSelectables[i]; j++) {
                            color = Color.Black;
                            // Rows sit 50 pixels apart from the window start, below a 60-pixel gap
                            // in column 0 and 50 in the others. For example, column 1 with start 1
                            // draws entry 3 at 50 + 50 * 2 = 150 pixels below the panel top.
                            if (j >= start[i] && j <= end[i])
                            {
                                if (i == 0)
                                    delta = 60;
                                if (i > 0)
                                    delta = 50;
                                text = Intents[i][j];
                                // The second character of a "%" entry is parsed as a single color
                                // digit, and both characters are removed before drawing.
                                if (text.StartsWith("%")) {
                                    int colorInt = int.Parse(text.ToCharArray()[1].ToString());
                                    color = Person.getColor(colorInt);
                                    text = text.Substring(2);
                                }

                                // Unselected entries starting with "$" are drawn gray; the
                                // selected entry uses the header font over a gray copy offset by 2
                                // pixels.
                                if (selected[i] != j)
                                {
                                    if(!text.StartsWith("$"))
                                    spriteBatch.DrawString(fontList[regFont], text, new Vector2((int)(position.X + levelStart[i]), (int)position.Y + delta + 50 * (j - start[i])), color);
                                    else
                                    spriteBatch.DrawString(fontList[regFont], text, new Vector2((position.X + levelStart[i]), position.Y + delta + 50 * (j - start[i])), Color.Gray);
                                }
                                else {
                                    spriteBatch.DrawString(fontList[headerFont], text, new Vector2((int)(position.X + levelStart[i]) + 2, (int)position.Y + delta + 2 + 50 * (j - start[i])), Color.Gray);
                                    spriteBatch.DrawString(fontList[headerFont], text, new Vector2((int)(position.X + levelStart[i]), (int)position.Y + delta + 50 * (j - start[i])), color);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Completes a map-location pick: stores the tile number and point for calcFullIntents and
        /// opens the next column, as affirm would.
        /// </summary>
        public void giveSpecialCoordinates(Vector2 pt, Tile tile) {
            specialTile = tile.getInfo().Number;
            specialCoords = pt;
            level++;
            fill();
        }
        /// <summary>
        /// Finalizing is allowed only at level 0, when no column beyond the slot list is open.
        /// </summary>
        public bool canFinal () {
            if (level == 0) {
                return true;
            } else
                return false;
        }
    }
}
