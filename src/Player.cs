/*
 * Holds the player's position, a growable "stop square" and an intention tree, plus static stat
 * counters that change how the square grows and how fast the player moves. The constructor builds
 * a default tree under root. rip and addIntentFromString parse a script string from a Person and
 * graft new nodes onto that tree, then return alert lines. Each frame, update drives the square
 * from the stopDown/stopDown2 flags and collapses it once the player stands outside it. Move tests
 * colliders per axis before stepping, and Draw renders the sprite, the square's red outline and
 * the optional special box.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Hypno
{
    public class Player
    {
        /// <summary>
        /// position is the player's centre in world units: Draw subtracts half of size to find the
        /// sprite's top-left, and checkPosition builds its probe box around the point.
        /// </summary>
        private Vector2 position, size;
        /// <summary>
        /// X,Y hold the square's centre and Z,W its width and height; a Z of 0 means there is no
        /// square, which update and Draw both test.
        /// </summary>
        public Vector4 stopSquare;
        /// <summary>
        /// Adds up milliseconds while the stop key stays held and the square grows.
        /// </summary>
        private float timeStopping;
        /// <summary>
        /// stopDown mirrors the stop input; stopDown2 latches that a press has already been
        /// handled, so update acts only once on each new press.
        /// </summary>
        public bool stopDown = false;
        public bool stopDown2 = false;
        public bool hasAbilities = true;
        /// <summary>
        /// These are static, so every Player shares them; expandStop checks depravity, anguish and
        /// hatred, and Move checks hatred.
        /// </summary>
        public static int depravity=0;
        public static int hatred=0;
        public static int rage=0;
        public static int anguish=0;
        /// <summary>
        /// update and Draw call this without a null check, so it must be assigned before showSpcBox
        /// is set to true.
        /// </summary>
        public MsgBox specialBox;
        List<TileInfo> tileList = new List<TileInfo>();

        /// <summary>
        /// Each node has a Name, a qWord prompt and child options; addIntentFromString merges new
        /// branches into this tree by name.
        /// </summary>
        IntentionNode root = new IntentionNode("root");
        public IntentionNode getRootIntentions(){return root;}
        public void setRootIntentions(IntentionNode r){root = r;}

        public Player(Vector2 initialPosition)
        {
            position = initialPosition;
            size = new Vector2(15, 15);
            stopSquare = new Vector4(0, 0, 0, 0);


            /**
             * Build default root intention tree
             */

            IntentionNode t;
            IntentionNode temp;

            //travel
            t = new IntentionNode("Travel");    t.qWord = "Where?";
                temp = new IntentionNode("<Select Map Location>");  temp.qWord = "And?";     temp.addOption("Do Nothing");
                t.addOption(temp);
                temp = new IntentionNode("Home");    temp.qWord = "And?";     temp.addOption("Get Nothing");
                t.addOption(temp);
            root.addOption(t);

            //wait
            t = new IntentionNode("Wait");      t.qWord = "For?";
                temp = new IntentionNode("Time");   temp.qWord = "Amount?";
                    temp.addOption("1 second");
                    temp.addOption("5 seconds");
                    temp.addOption("30 seconds");
                    temp.addOption("1 minute");
                    temp.addOption("5 minutes");
                t.addOption(temp);
                temp = new IntentionNode("Person"); temp.qWord = "Who?";
                    temp.addOption("Nobody");
                    temp.addOption("<Mission Targets>");
                t.addOption(temp);
                temp = new IntentionNode("Call");
                    temp.addOption("Do Nothing");
                t.addOption(temp);
            root.addOption(t);
            
            //kill
            t = new IntentionNode("Kill");      t.qWord = "Who?";
                temp = new IntentionNode("Self");   temp.qWord = "With?";
            t.addOption(temp);
                t.addSubUniversal("Hands");
                t.addSubUniversal("Pistol",     "Pistol");
                t.addSubUniversal("Knife",      "Knife");
                t.addSubUniversal("Bottle",     "Alcohol");
                t.addSubUniversal("Baseball Bat",      "Bat");
                t.addSubUniversal("Stapler",    "Stapler");
                t.addSubUniversal("Broken-off Broom",     "Broom");
            root.addOption(t);
        }

        public void expandStop(float amount)
        {
            // The size cap starts at 150 and gains 50 each when depravity >= 3 and anguish >= 1,
            // so it can reach 250; growth divides the elapsed milliseconds by 6, or by 2 once
            // hatred >= 6. For a 16 ms frame that is about 2.67 units per axis, or 8 at hatred 6.
            int max = 150;
            int timemod = 6;
            if (depravity >= 3) max += 50;
            if (anguish >= 1) max += 50;
            if (hatred >= 6) timemod = 2;
            // The first call seeds a 30x30 square, so a single tap already leaves a visible
            // square.
            if (stopSquare.Z == 0)
            {
                stopSquare.Z = 30;
                stopSquare.W = 30;
            }
            // Growth halts once either side reaches max; the last step can pass max by up to one
            // increment.
            if (stopSquare.Z < max && stopSquare.W < max)
            {
                stopSquare.Z += amount / timemod;
                stopSquare.W += amount / timemod;
                // The square is re-centred on the player on every growth step.
                stopSquare.X = position.X;
                stopSquare.Y = position.Y;
            }
        }
        public List<string> rip(Person p)
        {
            Sound.Play("rip");
            List<string> s = new List<string>();
            string keyIntent = p.getKeyIntentions()[0];
            s = addIntentFromString(keyIntent,p);
            p.ripped();
            MissionControl.recordRip(p, "@"+keyIntent.Split('#')[0]+"@");
            return s;
        }
        /// <summary>
        /// Given a string concerning the potential human behavior, script in the 
        /// script-format, update the intention tree to reflect the results [addition of
        /// new intention.
        /// </summary>
        public List<string> addIntentFromString(string s, Person p)
        {
            // found stays false for any verb that no branch handles, which leads to the "Rip
            // Intention Failed!" lines.
            bool found = false;
            List<string> alertLines = new List<string>();
            IntentionNode t;
            IntentionNode temp;
            string val;

            // The first space-separated token picks the verb; "custom" returns null and leaves
            // both the tree and intentList unchanged.
            if (s.Split(' ')[0] == "custom")
            {
                return null;
            }
            else if (s.Split(' ')[0] == "goto")
            {
                t = new IntentionNode("Travel");    t.qWord = "Where?";
                // The second token, cut at '#', is the location key: "goto GunStore#x" gives
                // "GunStore", which becomes "The Gun Store" with the options Buy Pistol and Get
                // Nothing. An unknown key leaves loc empty and the node without options.
                val = s.Split(' ')[1].Split('#')[0];
                string loc = "";
                if (val == "Bar")                   loc = "The Bar";
                if (val == "ShoppingMall")          loc = "The Shopping Mall";
                if (val == "GroceryStore")          loc = "The Grocery Store";
                if (val == "Offices")               loc = "The Offices";
                if (val == "GunStore")              loc = "The Gun Store";
                if (val == "LiquorStore")           loc = "The Liquor Store";
                if (val == "MovieTheater")          loc = "The Movie Theater";
                if (val == "SportsStore")           loc = "The Sports Store";
                if (val == "Restaurant")            loc = "Restaurant";
                if (val == "OfficeStore")           loc = "The Office Store";
                if (val == "ShippingDepot")         loc = "The Shipping Depot";
                if (val == "Home")                  loc = "Home";
                // "Somewhere" and any key starting with "Custom" return null before any node is
                // built.
                if (val == "Somewhere") return null;
                if (val.StartsWith("Custom")) return null;
                temp = new IntentionNode(loc); temp.qWord = "And?";
                if (val == "Bar")                   {temp.addOption("Buy Beer");    temp.addOption("Get Nothing");}
                if (val == "ShoppingMall")          {temp.addOption("Get Nothing");    temp.addOption("Buy Broom");}
                if (val == "GroceryStore")          {temp.addOption("Buy Groceries");  temp.addOption("Get Nothing");}
                if (val == "Offices")               temp.addOption("Get Nothing");
                if (val == "GunStore")              {temp.addOption("Buy Pistol");    temp.addOption("Get Nothing");}
                if (val == "LiquorStore")           {temp.addOption("Buy Liquor");    temp.addOption("Get Nothing");}
                if (val == "MovieTheater")          temp.addOption("Get Nothing");
                if (val == "SportsStore")           {temp.addOption("Buy Baseball Bat");    temp.addOption("Buy Knife"); temp.addOption("Get Nothing");}
                if (val == "Restaurant")           {temp.addOption("Steal Knife");    temp.addOption("Get Nothing");}
                if (val == "OfficeStore")          {temp.addOption("Get Nothing");    temp.addOption("Buy Stapler"); temp.addOption("Buy Broom");}
                if (val == "ShippingDepot")         {temp.addOption("Get Nothing");    temp.addOption("Pickup Package");}
                if (val == "Home")                  temp.addOption("Get Nothing");
            t.addOption(temp);
            // When root.addOption returns false, the existing Travel node is found by name and the
            // location is added to it, so a repeated location still fails.
            found = root.addOption(t);
            if (!found)
            {
                found = root.findNode(t.Name).addOption(temp);
            }
            }
            else if (s.Split(' ')[0] == "interact")
            {
                // Distract is built with Passerby and "<Guards List>" children, and the method
                // word is cut at '#' and then at '$': "flirt$y#z" gives "flirt", mapped to
                // "Flirt".
                t = new IntentionNode("Distract");    t.qWord = "Who?";
                temp = new IntentionNode("Passerby");    temp.qWord = "How?";
            t.addOption(temp);
            temp = new IntentionNode("<Guards List>");    temp.qWord = "How?";
            t.addOption(temp);
                val = s.Split(' ')[1].Split('#')[0];
                val = val.Split('$')[0];
                string loc = "";
                if (val == "bribe")                 loc = "Bribe";
                if (val == "flirt")                 loc = "Flirt";
                if (val == "beg")                   loc = "Beg";
                if (val == "preach")                loc = "Preach";
                if (val == "con")                   loc = "Con";
                if (val == "intimidate")            loc = "Intimidate";
                if (val == "askhelp")               loc = "Ask For Help";
                if (val == "trip")                  loc = "Trip";
                if (val == "chat")                  loc = "Chat";
                temp = new IntentionNode(loc); 
            t.addSubUniversal(temp);
            found = root.addOption(t);
            if (!found)
            {
                // If Distract already exists, the method node is passed to addSubUniversal on that
                // node, and its result decides success.
                found = root.findNode(t.Name).addSubUniversal(temp);
            }
            }



            else if (s.Split(' ')[0] == "interrogate")
            {
                // found is overwritten by each later addOption, so the outcome reflects only the
                // final "<Mission Targets>" addition. findNode runs whether or not Interrogate was
                // newly added.
                t = new IntentionNode("Interrogate");    t.qWord = "Who?";
                t.addSubUniversal(new IntentionNode("Kill"));
                t.addSubUniversal(new IntentionNode("Let Go"));
                found = root.addOption(t);
                temp = new IntentionNode("Passerby");    temp.qWord = "And Then?";
            found = root.findNode(t.Name).addOption(temp);
            temp = new IntentionNode("<Mission Targets>");    temp.qWord = "And Then?";
            found = root.findNode(t.Name).addOption(temp);
            }



            else if (s.Split(' ')[0] == "kill")
            {
                // As with interrogate, success depends only on whether "<Mission Targets>" could
                // be added under Kill.
                t = new IntentionNode("Kill");    t.qWord = "Who?";
            found = root.addOption(t);
                temp = new IntentionNode("Passerby");    temp.qWord = "With?";
            found = root.findNode(t.Name).addOption(temp);
            temp = new IntentionNode("<Mission Targets>");    temp.qWord = "With?";
            found = root.findNode(t.Name).addOption(temp);
            }


            else if (s.StartsWith("readtraits"))
            {
                // This branch matches by prefix rather than by first token, and success comes only
                // from adding Surveillence to root, so a second readtraits fails.
                t = new IntentionNode("Surveillence");    t.qWord = "How?";
                temp = new IntentionNode("Rooftop Survey");
            t.addOption(temp);
            found = root.addOption(t);
            }
            // On success the raw script string is appended to MissionControl.intentList; the
            // quoted line is added only when a Person is given.
            if (found == true)
            {
                alertLines.Add("Intention Added!");
                if(p != null) alertLines.Add("\""+p.generateIntentionString()+"\"");
                MissionControl.intentList.Add(s);
            }
            else
            {
                alertLines.Add("Rip Intention Failed!");
                alertLines.Add("Intention Already Known");
            }
            // A string whose part before '#' is "confused" matches no branch and returns null
            // instead of the failure lines.
            if (s.Split('#')[0] == "confused")
            {
                alertLines = null;
            }
            return alertLines;
        }

        /// <summary>
        /// A press with no square seeds and starts the square and sets the latch. Holding both
        /// flags keeps it growing, and release clears the latch. A fresh press while a square
        /// exists removes it, so presses toggle the square on and off.
        /// </summary>
        public void update(GameTime gameTime)
        {
            //initiate the expansion of the stopping area
            if (stopSquare.Z > 0)
            {
                if (stopDown && stopDown2)
                {
                    timeStopping += gameTime.ElapsedGameTime.Milliseconds;
                    expandStop(gameTime.ElapsedGameTime.Milliseconds);
                }
                if (!stopDown && stopDown2)
                {
                    stopDown2 = false;
                }
                if (stopDown && !stopDown2)
                {
                    stopSquare.Z = 0;
                    stopSquare.W = 0;
                    stopDown2 = true;
                }
            }
            else
            {
                if (stopDown && !stopDown2)
                {
                    stopDown2 = true;
                    expandStop(gameTime.ElapsedGameTime.Milliseconds);
                }
                if (!stopDown && stopDown2)
                {
                    stopDown2 = false;
                }
            }
            // Strict half-extent bounds are used, so standing exactly on an edge counts as
            // outside. Leaving the square collapses it and clears the latch.
            if (stopSquare.Z > 0)
            {
                if(!(
                    (position.X > stopSquare.X - stopSquare.Z / 2) &&
                    (position.Y > stopSquare.Y - stopSquare.W / 2) &&
                    (position.X < stopSquare.X + stopSquare.Z / 2) &&
                    (position.Y < stopSquare.Y + stopSquare.W / 2)))
                {
                    stopSquare.Z = 0;
                    stopSquare.W = 0;
                    stopDown2 = false;
                }
            }
            if (showSpcBox)
            {
                specialBox.update(gameTime);
            }

        }

        /// <summary>
        /// Base multiplier applied to each movement step; Move adds 0.1 when hatred &gt;= 1.
        /// </summary>
        float speed = .7f;
        public bool showSpcBox = false;

        public void Draw(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList, float scale, Vector2 camera)
        {
            // World-to-screen: subtract the camera, then multiply by scale in each draw call.
            Vector2 pos = new Vector2(position.X - camera.X, position.Y - camera.Y);
            Vector2 stop = new Vector2(stopSquare.X - camera.X, stopSquare.Y - camera.Y);

            // The 200x200 source cell scaled by scale/13 comes out at about 15.4 pixels at scale
            // 1, close to the 15x15 size.
            spriteBatch.Draw(tex.getTex("person"), new Vector2((pos.X - size.X / 2) * scale, (pos.Y - size.Y / 2) * scale),
                                new Rectangle(200, 0, 200, 200), Color.White,
                                0, new Vector2(0, 0), new Vector2(scale / 13, scale / 13), 0, 0);

            // The outline is four 5-unit red strips stretched from baseTexture. Top and bottom are
            // Z+5 wide so the corners meet, and the bottom strip is lifted 5 units to sit inside
            // the square.
            if(stopSquare.Z != 0)
            {
                //left line
                spriteBatch.Draw(tex.getTex("baseTexture"), 
                    new Vector2((stop.X - stopSquare.Z/2) * scale, (stop.Y - stopSquare.W / 2) * scale),
                    new Rectangle(0, 0, 5, (int)stopSquare.W), 
                    Color.Red,
                                0, new Vector2(0, 0), new Vector2(scale, scale), 0, 0);
                //top line
                spriteBatch.Draw(tex.getTex("baseTexture"), 
                    new Vector2((stop.X - stopSquare.Z/2) * scale, (stop.Y - stopSquare.W / 2) * scale),
                    new Rectangle(0, 0, (int)stopSquare.Z+5, 5), 
                    Color.Red,
                                0, new Vector2(0, 0), new Vector2(scale, scale), 0, 0);
                //right line
                spriteBatch.Draw(tex.getTex("baseTexture"), 
                    new Vector2((stop.X + stopSquare.Z / 2) * scale, (stop.Y - stopSquare.W / 2) * scale),
                    new Rectangle(0, 0, 5, (int)stopSquare.W), 
                    Color.Red,
                                0, new Vector2(0, 0), new Vector2(scale, scale), 0, 0);
                //bottom line
                spriteBatch.Draw(tex.getTex("baseTexture"), 
                    new Vector2((stop.X - stopSquare.Z/2) * scale, (stop.Y + stopSquare.W / 2 - 5) * scale),
                    new Rectangle(0, 0, (int)stopSquare.Z+5, 5), 
                    Color.Red,
                                0, new Vector2(0, 0), new Vector2(scale, scale), 0, 0);
            }
            if (showSpcBox)
            {
                // The box is anchored at the player's camera-relative position.
                specialBox.Draw(new Vector2(position.X - camera.X, position.Y - camera.Y), spriteBatch, tex, fontList, scale, camera);
            }
        }

        List<Rectangle> colliders = new List<Rectangle>();

        /// <summary>
        /// Movement is frozen while stopDown is held. Each axis is tested separately, so the player
        /// can slide along a wall. The probe uses the full mod offset, while the step is mod times
        /// moveSpeed: for mod (1,0) the check is at x+1 but the move is 0.7 (0.8 with hatred).
        /// </summary>
        public void Move(Vector2 mod)
        {
            float moveSpeed = speed;
            if(hatred >= 1)
            {
                moveSpeed += 0.1f;
            }
            if (!stopDown)
            {
                if (checkPosition(new Vector2(position.X + mod.X, position.Y)))
                {
                    position.X += mod.X * moveSpeed;
                }
                if (checkPosition(new Vector2(position.X, position.Y + mod.Y)))
                {
                    position.Y += mod.Y * moveSpeed;
                }
            }
        }
        /// <summary>
        /// Entries are appended, and duplicates are kept.
        /// </summary>
        public void addInfo(TileInfo info)
        {
            tileList.Add(info);
        }


        public void addCollider(Rectangle r)
        {
            colliders.Add(r);
        }
        public void removeCollider(Rectangle r)
        {
            // List.Remove drops only the first rectangle equal in value to r; if none matches,
            // nothing changes.
            colliders.Remove(r);
        }

        public Vector2 getPosition()
        {
            return position;
        }
        public void setPosition(Vector2 pt)
        {
            position = pt;
        }
        public Vector2 getSize()
        {
            return size;
        }

        public bool checkPosition(Vector2 p)
        {
            // The probe is a 5x5 box from p-3 to p+2 after truncation to int. Any intersecting
            // collider blocks the move, and with no colliders every position is allowed.
            Rectangle r = new Rectangle((int)p.X - 3, (int)p.Y - 3, 5, 5);
            foreach (Rectangle rect in colliders)
            {
                if (r.Intersects(rect) == true)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// r1 is centre-based (X,Y centre, Z,W size) and r2 is top-left with a width and height. r2
        /// is grown by r1's size and shifted back by half of it, so both tests become point checks.
        /// For r1=(10,10,4,4) and r2=(0,0,20,20), r2 becomes (-2,-2,24,24); 10 and 12 both lie
        /// within -2..22, so the result is (1,1).
        /// </summary>
        public Vector2 checkPtVsRect(Vector4 r1, Vector4 r2)
        {
            Vector2 v = new Vector2();

            r2.X = r2.X - r1.Z / 2;
            r2.Y = r2.Y - r1.W / 2;
            r2.Z = r2.Z + r1.Z;
            r2.W = r2.W + r1.W;

            if (r1.X >= r2.X && r1.X <= r2.X + r2.Z)
            {
                if (r1.Y + r1.W / 2 >= r2.Y && r1.Y + r1.W / 2 <= r2.Y + r2.W)
                {
                    v.X = 1;
                }
            }
            if (r1.Y >= r2.Y && r1.Y <= r2.Y + r2.W)
            {
                if (r1.X + r1.Z / 2 >= r2.X && r1.X + r1.Z / 2 <= r2.X + r2.Z)
                {
                    v.Y = 1;
                }
            }

            // Each component is 1 only when its own pair of tests passes, and stays 0 otherwise.
            return v;
        }


    }
}
