/*
 * Simulates one town resident on a grid of square tiles. Each frame move() updates the message
 * boxes and runs the patrol and wait checks. It then walks the person through waypoints inside the
 * current tile, and from corner to corner toward each tile of a tile route, and calls
 * makeIntention for the next scripted step once the current one is done. Behaviour is a list of
 * space-separated command strings, generated at random from the trait and three weights or
 * installed by brand(), with a parallel list of label#countdown entries that drives the speech
 * box. Requests for outside action are raised as flags: a target, a kill or interaction report, or
 * a passerby are handed out one at a time by checkNeeds, and tile changes go through the transfer
 * flag. All random choices draw from the seeded Random made in the constructor, so the order of
 * draws fixes what a seed produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Hypno
{
    public class Person
    {
        int sign;

        string name;
        /// <summary>
        /// Position local to the current tile. Tile corners sit at 0 and 195 on each axis (see
        /// getPtFromCorner), and world coordinates are formed by adding tile.Position, as
        /// lineOfSight and getOffscreenArrow do.
        /// </summary>
        Vector2 position;
        /// <summary>
        /// The waypoint currently walked toward. During a walk it is the head of destList. It is
        /// reset to position whenever a walk or chase is cancelled, so moveToward has nothing left
        /// to do.
        /// </summary>
        Vector2 destination;
        /// <summary>
        /// Distance per elapsed millisecond. Entering a chase adds 0.01, and a second 0.01 when
        /// byPlayer and rage is at least 6; leaving it subtracts the same, so each increase must be
        /// matched. makeIntention and brand restart it from origSpeed.
        /// </summary>
        public float speed;
        TileInfo tile;
        /// <summary>
        /// Tile numbers still to cross, in order, without the current tile. setTileDestination
        /// fills it and move consumes one entry at each tile edge.
        /// </summary>
        List<int> curPath = new List<int>();
        /// <summary>
        /// Waypoints inside the current tile. Index 0 is the start point or the waypoint just
        /// reached, so move drops it on arrival and heads for the next one.
        /// </summary>
        List<Vector2> destList = new List<Vector2>();
        /// <summary>
        /// True once the in-tile walk has ended; move then switches to following curPath.
        /// </summary>
        bool reachedDestination = true;
        /// <summary>
        /// True when the current intention is finished, which makes move call makeIntention. It
        /// starts true so the first move generates a routine.
        /// </summary>
        bool done = true;
        public string gender;
        /// <summary>
        /// Tile number used by goto Home and, through getHome, by other people's goto targetHome.
        /// </summary>
        int home;
        /// <summary>
        /// The script. The first word of each command (goto, enter, buy, remove, kill, wait,
        /// patrol, detarget, target, interact, survey) selects the action in makeIntention.
        /// intentions[0] is the command being carried out, and it is moved to previousIntentions
        /// only when the next one starts.
        /// </summary>
        List<string> intentions = new List<string>();
        List<string> previousIntentions = new List<string>();
        /// <summary>
        /// Display labels of the form label#n, where n is how many more pops of intentions are
        /// needed before the following label takes over. Only the first entry feeds
        /// generateIntentionString.
        /// </summary>
        List<string> keyIntentions = new List<string>();
        /// <summary>
        /// -1 when idle. Otherwise it holds the number of the tile whose shared edge corner was
        /// just reached, read through checkTransfer and reset through clearTransfer. The tile
        /// itself is only changed through setTile.
        /// </summary>
        int transferFlag = -1;
        public bool stopped = false;
        public List<string> inventory = new List<string>();
        Random random;
        Dictionary<string, int> statusTimers = new Dictionary<string, int>();
        Person target;
        /// <summary>
        /// Set to random by the insane kill plans and handed out once by checkNeeds as
        /// target@random.
        /// </summary>
        public string targetFlag = "";
        /// <summary>
        /// Report of a finished kill or interaction. It has the form target$method$gender, or
        /// target$%verb$gender for interact, and is cleared when checkNeeds returns it.
        /// </summary>
        string killFlag = "";
        /// <summary>
        /// Milliseconds spent in the current #N timer wait; reset when the timer ends and by every
        /// full reset.
        /// </summary>
        int waitTimer = 0;
        /// <summary>
        /// Current blocking condition. It is empty, a #milliseconds timer, hold, haveTarget,
        /// passerBy, forTarget, or one of the search modes missionTarget, guard, branded and
        /// followbranded; checkWait interprets it.
        /// </summary>
        string wait = "";
        /// <summary>
        /// Seven comma fields: tile1,x1,y1,tile2,x2,y2,step. checkPatrol rewrites the string each
        /// frame with the new step; empty means no patrol.
        /// </summary>
        string patrol = "";
        /// <summary>
        /// Person supplied from outside for a passerBy wait; checkWait takes it as the target and
        /// empties it.
        /// </summary>
        public Person passerby;
        /// <summary>
        /// Raised by a passerBy wait that has no passerby yet, and cleared when checkNeeds reports
        /// passerbys.
        /// </summary>
        bool passerbyFlag = false;
        /// <summary>
        /// Keeps a chase going after the first sighting even when lineOfSight fails later; cleared
        /// whenever the chase ends.
        /// </summary>
        bool targetSighted = false;
        /// <summary>
        /// Search mode that started the current forTarget chase. When the target is lost, checkWait
        /// puts it back into wait. A non-empty value also marks that the chase speed bonus must be
        /// removed.
        /// </summary>
        string oldWait = "";
        /// <summary>
        /// True when a wait is checked while a goto is still walking, so move keeps walking
        /// although the wait is unresolved.
        /// </summary>
        bool movingWait = false;
        /// <summary>
        /// Probabilities for the three routine categories in makeIntention. What is left below 1,
        /// about 0.01 with the constructor values, selects the insane branch.
        /// </summary>
        float impulsive;
        float responsible;
        float fun;
        /// <summary>
        /// Speech box showing name, trait and current intention text. It is rebuilt after every
        /// script change and shown while the person is stopped.
        /// </summary>
        MsgBox box;
        bool showBox;
        /// <summary>
        /// Cleared by die for every method except wInterrogation, and directly by a branded killer
        /// in kill. move does nothing but count gcTimer for dead people.
        /// </summary>
        public bool alive = true;
        /// <summary>
        /// Milliseconds since death, accumulated in move.
        /// </summary>
        public int gcTimer = 0;
        public bool indoors = false;
        /// <summary>
        /// Script and keys replayed by makeIntention while loop is set; filled by startLoop and
        /// emptied by stopLoop.
        /// </summary>
        public List<string> loopIntentions = new List<string>();
        List<string> loopKeys = new List<string>();
        bool loop = false;
        bool showExtra;
        public bool canInsane = true;
        /// <summary>
        /// Index for getColor. Within this class, 1 marks a player brand (set in brand, tested in
        /// makeIntention), 2 is set on death, and baseColor is restored when a player brand runs
        /// out.
        /// </summary>
        public int myColor = 0;
        public int baseColor = 0;
        public bool branded = false;
        private MsgBox specialBox;
        bool showSpcBox;
        public bool byPlayer = false;
        public bool unBrandable = false;
        public bool drawOffscreenArrow = false;
        /// <summary>
        /// Written by checkCamera; die plays rumble and sound only when it is true.
        /// </summary>
        public bool visibleInCamera;
        int kills = 0;
        public string trait;
        public bool hasMissionEyes = false;
        public Color overlayHighlight = Color.White;
        public bool drawPermaBox=false;
        /// <summary>
        /// Speed to return to after chases and brands; kept equal to speed by the constructor,
        /// setTrait and setSpeed.
        /// </summary>
        float origSpeed = .04f;

        /// <summary>
        /// The draw order is gender and names, then sign, speed and trait, and it decides what a
        /// given seed produces; an extra draw anywhere earlier shifts every later value. Speed
        /// starts between 0.04 and 0.05 per millisecond, or 0.018 for Slow. origSpeed is copied
        /// after the Slow override so later resets keep the trait speed.
        /// </summary>
        public Person(Vector2 startingpoint, TileInfo info, int seed)
        {           
            position = startingpoint;
            random = new Random(seed);
            name = generateName();
            sign = random.Next(1, 12);
            speed = .04f + (float)random.NextDouble() * .01f;
            tile = info;
            home = info.Number;
            impulsive = .329999f;
            responsible = .329999f;
            fun = .329999f;
            trait = generateTrait();
            if (trait == "Slow") speed = .018f;
            // The first box has only name and trait. The intention line appears when
            // makeIntention, ripped or brand rebuilds the box.
            box = new MsgBox(position, 150f, this,true,false);
            box.addLine(name, 15f, true);
            box.addLine("Trait: "+trait, 15f, true);
            origSpeed = speed;
            showBox = false;
        }

        public void assignHome(int num)
        {
            home = num;
        }

        /// <summary>
        /// Puts the person into a confused pause: the script becomes dummy followed by a 5000 ms
        /// wait, under the key confused#0 that generateIntentionString shows as ????.
        /// </summary>
        public void ripped()
        {
            intentions = new List<string>();
            keyIntentions = new List<string>();
            intentions.Add("wait #5000");
            // makeIntention pops the head before starting the next command, so without this dummy
            // the wait itself would be popped unseen.
            intentions.Insert(0, "dummy");
            keyIntentions.Add("confused#0");
            done = true;
            target = null;
            curPath = new List<int>();
            destList = new List<Vector2>();
            wait = "";
            oldWait = "";
            patrol = "";
            waitTimer = 0;
            destination = position;
            box = new MsgBox(position, 150f, this,true,false);
            box.addLine(name, 15f, true);
            box.addLine("Trait: " + trait, 15f, true);
            box.addLine(generateIntentionString(), 20f, true);
        }

        /// <summary>
        /// adjustedPosition is added to the tile-local position before scaling, so it must already
        /// combine the tile's placement with the camera offset. The person counts as visible only
        /// strictly inside the screen rectangle; die reads the result for rumble and sound.
        /// </summary>
        public void checkCamera(Vector2 adjustedPosition, float scale)
        {
            Vector2 p = new Vector2((adjustedPosition.X + position.X) * scale, (adjustedPosition.Y + position.Y) * scale);
            if (p.X > 0 && p.Y > 0 && p.X < Game1.screenWidth && p.Y < Game1.screenHeight)
            {
                visibleInCamera = true;
            }
            else
            {
                visibleInCamera = false;
            }
        }

        public bool isBoxVisible()
        {
            return showBox;
        }

        public bool isSpecialBoxVisible()
        {
            return showSpcBox;
        }

        public MsgBox getSpcBox()
        {
            return specialBox;
        }

        public MsgBox getBox()
        {
            return box;
        }

        public string getName()
        {
            return name;
        }
        
        public void setPosition(Vector2 pt)
        {
            position = pt;
        }

        public void setTile(TileInfo newInfo)
        {
            tile = newInfo;
        }

        public TileInfo getTileInfo()
        {
            return tile;
        }

        public Vector2 getPosition()
        {
            return position;
        }

        public List<string> getKeyIntentions()
        {
            return keyIntentions;
        }

        /// <summary>
        /// Polled from outside after move; stays set until clearTransfer is called.
        /// </summary>
        public int checkTransfer()
        {
            return transferFlag;
        }

        public void clearTransfer()
        {
            transferFlag = -1;
        }

        /// <summary>
        /// Moves along one axis at a time: X is closed fully before Y moves, which gives the
        /// right-angled legs the waypoint builder relies on. Each step is clamped so a long frame
        /// cannot overshoot. For example, from (0,0) toward (5,3) with amount 2 the steps are
        /// (2,0), (4,0), (5,0), (5,2), (5,3).
        /// </summary>
        void moveToward(float amount)
        {
            if (position.X < destination.X)
            {
                position.X += amount;
                if (position.X >= destination.X)
                {
                    position.X = destination.X;
                }
            }
            else if (position.X > destination.X)
            {
                position.X -= amount;
                if (position.X <= destination.X)
                {
                    position.X = destination.X;
                }
            }
            else if (position.Y > destination.Y)
            {
                position.Y -= amount;
                if (position.Y <= destination.Y)
                {
                    position.Y = destination.Y;
                }
            }
            else if (position.Y < destination.Y)
            {
                position.Y += amount;
                if (position.Y >= destination.Y)
                {
                    position.Y = destination.Y;
                }
            }
        }

        /// <summary>
        /// Maps colour indexes 1 to 5 to fixed RGB colours with components between 0 and 1; any
        /// other index, 0 included, gives black.
        /// </summary>
        public static Color getColor(int color)
        {
            Color c = Color.Black;
            if (color == 1) c = new Color(new Vector3(0.13333334f, 0.48235294f, 0.09803922f));
            if (color == 2) c = new Color(new Vector3(.933333f, 0f, 0f));
            if (color == 3) c = new Color(new Vector3(.9764706f, .41568628f, .043137256f));
            if (color == 4) c = new Color(new Vector3(.4745098f, .0f, .7490196f));
            if (color == 5) c = new Color(new Vector3(.0f, .101960786f, .627451f));
            return c;
        }

        /// <summary>
        /// Boxes keep animating while the person is stopped or dead, so death and speech animations
        /// finish. A dead person only counts gcTimer.
        /// </summary>
        public void move(GameTime gameTime)
        {
            if (specialBox != null) specialBox.update(gameTime);
            box.update(gameTime);
            if(!alive)gcTimer+=gameTime.ElapsedGameTime.Milliseconds;
            if (stopped||!alive)
            {
                return;
            }
            // Distance allowed this frame; for example, 16 ms at speed 0.045 gives 0.72 units.
            float amount = gameTime.ElapsedGameTime.Milliseconds *speed;
            // Both checks run on every frame, because each updates state: the patrol step, the
            // wait timer and the re-planned chase path.
            bool notPatrolling = !checkPatrol(gameTime);
            
            bool stillWaiting=!checkWait(gameTime);
            // Stop here only when no patrol runs, the wait is still blocking, and the wait was not
            // set up to run during a walk.
            if ((notPatrolling&&stillWaiting)&&!movingWait) return;
            
            if (!done)
            {
                if (!reachedDestination)
                {

                    // setDestination puts the start point at destList[0]. The first arrival
                    // therefore just pops it, and the walk continues to the real next waypoint.
                    if (position == destination)
                    {
                        if (destList.Count == 0)
                        {
                            reachedDestination = true;
                        }
                        else
                        {
                            destList.RemoveAt(0);
                            if (destList.Count == 0)
                            {
                                reachedDestination = true;
                            }
                            else
                            {
                                destination = destList.ElementAt(0);
                            }
                        }
                    }
                    else
                    {
                        moveToward(amount);
                    }
                }
                else
                {
                    // With the in-tile walk over, head for the corner on the edge shared with the
                    // next tile in curPath. Once standing on it, that tile is published in
                    // transferFlag and dropped, and the next frame aims at the following tile's
                    // corner.
                    if (curPath.Count > 0)
                    {
                        int corner = getCorner(tile, new TileInfo(curPath.ElementAt(0), tile.Width,tile.Height));
                        if (position != getPtFromCorner(corner))
                        {
                            setDestination(getPtFromCorner(corner));
                        }
                        else
                        {
                            transferFlag = curPath.ElementAt(0);
                            curPath.RemoveAt(0);
                        }
                    }
                    else
                    {
                        // No waypoint and no tile left, so the current intention is finished.
                        done = true;
                    }
                }
            }
            else
            {
                makeIntention();
            }
            // Skipped on the early returns above, so the box keeps its old place during a blocking
            // wait.
            box.setPosition(position);
        }

        /// <summary>
        /// Freezes the person and shows the box. move returns at once while stopped, and
        /// makeIntention refuses to run.
        /// </summary>
        public void stop()
        {
            stopped = true;
            showBox = true;
        }

        public void start()
        {
            stopped = false;
            showBox = false;
        }

        public void setName(string n, string g)
        {
            name = n;
            gender = g;
        }

        public void setTarget(Person t)
        {
            target = t;
        }

        public Person getTarget()
        {
            return target;
        }

        /// <summary>
        /// Same tile: true when the other person is within 75 units on either axis, so the seen
        /// area is a cross-shaped band, not a circle. For example, (10,10) sees (150,60) because
        /// the Y gap is 50. Different tiles: the same band test on local coordinates, plus a world
        /// distance under 200 built by adding each tile's Position.
        /// </summary>
        public bool lineOfSight(Person p)
        {
            if (p.getTileInfo().Number == tile.Number)
            {
                if(Math.Abs(p.getPosition().X-position.X)<75||Math.Abs(p.getPosition().Y-position.Y)<75)
                {
                    return true;
                }
            }
            else
            {
                if (Math.Abs(p.getPosition().X - position.X) < 75 || Math.Abs(p.getPosition().Y - position.Y) < 75)
                {
                    if (DrawingField.calcDistance(new Vector2(p.getTileInfo().Position.X + p.getPosition().X, p.getTileInfo().Position.Y + p.getPosition().Y), new Vector2(tile.Position.X + position.X, tile.Position.Y + position.Y)) < 200)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// My square is margin units wide and centred on me; theirs is always 10 by 10. Positions
        /// are truncated to int, and people on different tiles never intersect even when their
        /// local squares overlap.
        /// </summary>
        public bool checkIntersect(Person p, int margin)
        {
            Rectangle me = new Rectangle((int)position.X-margin/2, (int)position.Y-margin/2, margin, margin);
            Rectangle them = new Rectangle((int)p.getPosition().X-5, (int)p.getPosition().Y-5, 10, 10);
            if (me.Intersects(them) && p.getTileInfo().Number == tile.Number)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Runs a two-point patrol as a step counter kept in the patrol string. Step 0 heads to
        /// tile1. Step 1, once on tile1, walks to point1. Step 2, once there, heads to tile2. Step
        /// 3, on tile2, walks to point2. Step 4, once there, goes back to tile1 as step 1. Returns
        /// false while a forTarget chase runs, so the chase owns the path.
        /// </summary>
        public bool checkPatrol(GameTime gameTime)
        {
            if (patrol == ""||wait=="forTarget") return false;
            else
            {
                // Numbers are parsed and written with Menu.USA as the format provider, so decimal
                // points survive the round trip through the string whatever the machine culture.
                int tile1 = int.Parse(patrol.Split(',')[0]);
                Vector2 point1 = new Vector2(float.Parse(patrol.Split(',')[1], Menu.USA), float.Parse(patrol.Split(',')[2], Menu.USA));
                int tile2 = int.Parse(patrol.Split(',')[3]);
                Vector2 point2 = new Vector2(float.Parse(patrol.Split(',')[4], Menu.USA), float.Parse(patrol.Split(',')[5], Menu.USA));
                int counter = int.Parse(patrol.Split(',')[6]);
                // Several steps can fire in one call when their conditions already hold; step 0 on
                // tile1 issues the tile travel and then the point travel at once.
                if (counter == 0)
                {
                    travel("CustomT," + tile1);
                    counter = 1;
                }
                if (counter == 1 && tile.Number == tile1)
                {
                    travel("Custom," + point1.X.ToString(Menu.USA) + "," + point1.Y.ToString(Menu.USA));
                    counter = 2;
                }
                if (counter == 2 && reachedDestination)
                {
                    travel("CustomT," + tile2);
                    counter = 3;
                }
                if (counter == 3 && tile.Number == tile2)
                {
                    travel("Custom," + point2.X.ToString(Menu.USA) + "," + point2.Y.ToString(Menu.USA));
                    counter = 4;
                }
                if (counter == 4 && reachedDestination)
                {
                    travel("CustomT," + tile1);
                    counter = 1;
                }
                // Rebuilt on every call so the advanced step is there on the next frame.
                patrol = tile1 + "," + point1.X.ToString(Menu.USA) + "," + point1.Y.ToString(Menu.USA) + "," + tile2 + "," + point2.X.ToString(Menu.USA) + "," + point2.Y.ToString(Menu.USA) + "," + counter;
                    return true;
            }
        }

        /// <summary>
        /// The inventory holds each item name once, so a second buy of the same item adds nothing.
        /// </summary>
        public void addToInventory(string item)
        {
            if (!inventory.Contains(item)) inventory.Add(item);
        }

        /// <summary>
        /// Returns true when nothing blocks movement (no wait, or a wait resolved this frame) and
        /// false while waiting. A search mode that finds someone switches wait to forTarget and
        /// returns false, so the chase starts on the next frame. Any wait no branch resolves, such
        /// as hold, keeps returning false until changed from outside.
        /// </summary>
        public bool checkWait(GameTime gameTime)
        {
            if (wait != "")
            {
                if (wait == "forTarget")
                {
                    // A chase begun in branded mode is dropped once the target is no longer
                    // prohibited, unless this person is Single Minded. The speed bonus is undone
                    // and the script continues.
                    if (oldWait == "branded" && (!MissionControl.fieldRef.checkProhibs(target) && trait != "Single Minded"))
                    {
                        done = true;
                        reachedDestination = false;
                        destList.Clear();
                        curPath.Clear();
                        destination = position;
                        if (oldWait != "") {speed -= .01f;
                        if (byPlayer && Player.rage >= 6) speed -= .01f; }
                        wait = "";
                        oldWait = "";
                        patrol = "";
                        movingWait = false;
                        targetSighted=false;
                        return true;
                    }
                    // The chase goes on while the target is seen or was seen before, is outside
                    // and alive, and is still a mission target or guard when the chase came from
                    // missionTarget or guard mode.
                    if ((lineOfSight(target)||targetSighted) && (!target.indoors) && target.alive && ((oldWait != "missionTarget" || MissionControl.missionTargetsList.Contains(target)) && !(oldWait == "guard" && !MissionControl.guardsList.Contains(target))))
                    {
                        targetSighted = true;
                        int margin = 10;
                        bool conv = false;
                        // An interact label in the first two keys ends the chase without contact
                        // when both people have the same prohibition state. The test below fails
                        // only when exactly one of them is prohibited.
                        if ((keyIntentions.Count > 0 && keyIntentions[0].StartsWith("interact")) || (keyIntentions.Count > 1 && keyIntentions[1].StartsWith("interact")))
                        {
                            bool targetProhibited = MissionControl.fieldRef.checkProhibs(target);
                            bool selfProhibited = MissionControl.fieldRef.checkProhibs(this);
                            if (!((targetProhibited || selfProhibited) && (!targetProhibited || !selfProhibited)))
                            {
                                conv = true;
                            }
                        }
                        // Contact or an allowed conversation ends the chase. The path is cleared,
                        // the speed bonus is removed when a search mode started the chase, and
                        // done is set, so returning true lets move call makeIntention in this
                        // frame.
                        if (checkIntersect(target, margin) || conv)
                        {
                            done = true;
                            reachedDestination = false;
                            destList.Clear();
                            curPath.Clear();
                            destination = position;
                            if (oldWait != "") {speed -= .01f;
                            if (byPlayer && Player.rage >= 6) speed -= .01f; }
                            wait = "";
                            oldWait = "";
                            patrol = "";
                            movingWait = false;
                            targetSighted = false;
                            return true;
                        }
                        else
                        {
                            // Otherwise the route is re-planned every frame toward the target's
                            // current place: a direct walk on the same tile, or a tile route to
                            // the target's tile.
                            if (target.getTileInfo().Number == tile.Number)
                            {
                                travel("Custom,"+target.position.X.ToString(Menu.USA)+","+target.position.Y.ToString(Menu.USA));
                                // Drops the start point setDestination put first, so the walk
                                // heads straight for the next waypoint.
                                destList.Remove(position);
                                if (destList.Count > 0) destination = destList[0];
                            }
                            else
                            {
                                travel("CustomT," + target.getTileInfo().Number);
                                if (curPath.Count > 0) curPath.Remove(tile.Number);
                            }
                            // Any other qualifying mission target or branded person already in
                            // contact becomes the target. The cleared path makes the next frame
                            // re-plan toward them.
                            if (oldWait == "missionTarget")
                            {
                                foreach (Person p in MissionControl.missionTargetsList)
                                {
                                    if (checkIntersect(p, 10) && !p.indoors && p.alive && p.getName() != name)
                                    {
                                        target = p;
                                        destList.Clear();
                                        destination = position;
                                        curPath.Clear();
                                    }
                                }
                            }
                            if (oldWait == "branded")
                            {
                                foreach (Person p in MissionControl.brandedList)
                                {
                                    if (checkIntersect(p, 10) && !p.indoors && p.alive)
                                    {
                                        target = p;
                                        destList.Clear();
                                        destination = position;
                                        curPath.Clear();
                                    }
                                }
                            }
                            return true;
                        }
                    }
                    else
                    {
                            // Target lost. A chase begun by a search mode reverts to that mode and
                            // removes its bonus. A plain forTarget wait stops in place unless it
                            // runs during a walk, and keeps waiting.
                            targetSighted = false;
                        if (oldWait != "")
                        {
                            wait = oldWait;
                            oldWait = "";
                            destList.Clear();
                            destination = position;
                            speed -= .01f;
                            if (byPlayer && Player.rage >= 6) speed -= .01f;
                            return false;
                        }
                        // Reached only when oldWait is empty, which is a forTarget wait taken
                        // straight from the script.
                        if (!movingWait)
                        {
                            destList.Clear();
                            destination = position;
                            curPath.Clear();
                        }
                    }
                
                }
                //stop and find person
                if (wait == "missionTarget")
                {
                    // Search modes stand still unless they run as a moving wait.
                    if (!movingWait)
                    {
                        destList.Clear();
                        curPath.Clear();
                        destination = position;
                    }
                    // The first visible, outside, living mission target whose name differs from
                    // this person's becomes the target, and the speed rises for the chase.
                    foreach (Person p in MissionControl.missionTargetsList)
                    {
                        if (lineOfSight(p) && !p.indoors && p.alive && p.name != name)
                        {
                            target = p;
                            wait = "forTarget";
                            oldWait = "missionTarget";
                            speed += .01f;
                            if (byPlayer && Player.rage >= 6) speed += .01f;
                            // During a moving wait whose head is a goto Custom that followed a
                            // goto CustomT, that head is removed. The next pop in makeIntention
                            // then takes the entry after it.
                            if (movingWait && intentions[0].StartsWith("goto Custom,") && previousIntentions[previousIntentions.Count - 1].StartsWith("goto CustomT,")) intentions.RemoveAt(0);
                            return false;
                        }
                    }
                }
                // The current target is kept when it is a visible guard; otherwise the first
                // visible guard in guardsList is taken.
                if (wait == "guard")
                {
                    if (!movingWait)
                    {
                        destList.Clear();
                        curPath.Clear();
                        destination = position;
                    }
                    if (MissionControl.guardsList.Contains(target) && lineOfSight(target) && !target.indoors && target.alive &&target.name != name)
                    {
                        wait = "forTarget";
                        oldWait = "guard";
                        speed += 0.01f;
                        if (byPlayer && Player.rage >= 6) speed += 0.01f;
                        if (movingWait && intentions[0].StartsWith("goto Custom,") && previousIntentions[previousIntentions.Count - 1].StartsWith("goto CustomT,")) intentions.RemoveAt(0);
                        return false;
                    }
                    foreach (Person p in MissionControl.guardsList)
                    {
                        if (lineOfSight(p) && !p.indoors && p.alive && p.name != name)
                        {
                            target = p;
                            wait = "forTarget";
                            oldWait = "guard";
                            speed += 0.01f;
                            if (byPlayer && Player.rage >= 6) speed += 0.01f;
                            if (movingWait && intentions[0].StartsWith("goto Custom,") && previousIntentions[previousIntentions.Count - 1].StartsWith("goto CustomT,")) intentions.RemoveAt(0);
                            return false;
                        }
                    }
                }
                //search for branded
                if (wait == "branded")
                {
                    // Only prohibited branded people are chased, unless this person is Single
                    // Minded. oldWait becomes branded, which lets the chase end later when the
                    // target stops being prohibited.
                    foreach (Person p in MissionControl.brandedList)
                    {
                        if (lineOfSight(p) && !p.indoors && p.alive)
                        {
                            if (MissionControl.fieldRef.checkProhibs(p) || trait == "Single Minded")
                            {
                                target = p;
                                wait = "forTarget";
                                oldWait = "branded";
                                speed += .01f;
                                if (byPlayer && Player.rage >= 6) speed += .01f;
                                destList.Clear();
                                curPath.Clear();
                                destination = position;
                                return false;
                            }
                        }
                    }
                }
                // Searches the same way as branded mode. While nobody qualifies, this person
                // trails the current target instead and returns true, so the walk continues this
                // frame.
                if (wait == "followbranded")
                {
                    foreach (Person p in MissionControl.brandedList)
                    {
                        if (lineOfSight(p) && !p.indoors && p.alive)
                        {
                            if (MissionControl.fieldRef.checkProhibs(p) || trait == "Single Minded")
                            {
                                target = p;
                                wait = "forTarget";
                                oldWait = "branded";
                                speed += .01f;
                                if (byPlayer && Player.rage >= 6) speed += .01f;
                                destList.Clear();
                                curPath.Clear();
                                destination = position;
                                return false;
                            }
                        }
                    }
                    if (target != null && target.alive && !target.indoors)
                    {
                        if (target.getTileInfo().Number == tile.Number)
                        {
                            // When level with the target on one axis, the goal is offset by 5
                            // units along the other axis instead of being the target's exact
                            // point.
                            if(position.X==target.position.X) travel("Custom," + target.position.X.ToString(Menu.USA) + "," + (target.position.Y-5f).ToString(Menu.USA));
                            else if (position.Y == target.position.Y) travel("Custom," + (target.position.X-5f).ToString(Menu.USA) + "," + target.position.Y.ToString(Menu.USA));
                            else travel("Custom," + target.position.X.ToString(Menu.USA) + "," + target.position.Y.ToString(Menu.USA));
                            destList.Remove(position);
                            if (destList.Count > 0) destination = destList[0];
                        }
                        else
                        {
                            travel("CustomT," + target.getTileInfo().Number);
                            if (curPath.Count > 0) curPath.Remove(tile.Number);
                        }
                        return true;
                    }
                }
                //wait for a focus target (buy, etc.)
                if (wait == "haveTarget")
                {
                    // Lasts exactly one check: wait is always cleared, and the step is marked done
                    // straight away only when a target is already assigned.
                    if (target != null) done = true;
                    reachedDestination = false;
                    wait = "";
                    return true;
                }
                // Two-phase handshake. With no passerby, passerbyFlag is raised for checkNeeds to
                // report. Once checkNeeds has lowered the flag and passerby is set, that person
                // becomes the chase target. If checkNeeds is never called, the flag stays up and
                // no passerby is taken.
                if (wait == "passerBy")
                {
                    if (!passerbyFlag && passerby != null)
                    {
                        target = passerby;
                        passerby = null;
                        wait = "forTarget";
                        oldWait = "passerBy";
                        speed += .01f;
                        if (byPlayer && Player.rage >= 6) speed += .01f;
                        destList.Clear();
                        curPath.Clear();
                        destination = position;
                        return false;
                    }
                    else passerbyFlag = true;
                }
                // Time is added only on checks that have not yet passed N, and the wait ends on
                // the first check after the total exceeds N. For example, #5000 at 16 ms frames
                // reaches 5008 after 313 checks and ends on the 314th.
                if (wait.StartsWith("#"))
                {
                    if (waitTimer > int.Parse(wait.Split('#')[1]))
                    {
                        done = true;
                        reachedDestination = false;
                        wait = "";
                        waitTimer = 0;
                        return true;
                    }
                    else
                    {
                        waitTimer += gameTime.ElapsedGameTime.Milliseconds;
                    }
                }
                return false;
            }
            return true;
        }

        public int getHome()
        {
            return home;
        }

        /// <summary>
        /// hold has no branch in checkWait, so it blocks until this clears it; any other wait is
        /// left alone.
        /// </summary>
        public void releaseHold()
        {
            if (wait == "hold")
            {
                wait = "";
            }
        }

        public void die(string method, bool suicide, string killerGender)
        {
            // A person whose baseColor is 5 ignores deaths by others while its first key is kill
            // branded.
            if (baseColor == 5 && !suicide)
            {
                if (keyIntentions[0].StartsWith("kill branded"))
                {
                    return;
                }
            }
            // Bare-hand kills are upgraded at random by player stats: r is uniform from 0 to
            // numMax, and 0 keeps wHands. With depravity 6 each of the four outcomes has 1 chance
            // in 4; with depravity 1 and hatred below 4, wKnee has 1 chance in 2.
            if (method == "wHands" && !suicide)
            {
                int numMax = 0;
                if (Player.depravity >= 1) numMax = 1;
                if (Player.hatred >= 4) numMax = 2;
                if (Player.depravity >= 6) numMax = 3;
                int r = random.Next(numMax + 1);
                if (r == 1) method = "wKnee";
                if (r == 2) method = "wArmbreak";
                if (r == 3) method = "wEat";
            }
            // Placed 2.5 units off the person's position; the animations expand it, flash, hold
            // 2000 ms and collapse it.
            specialBox = new MsgBox(new Vector2(position.X + 2.5f, position.Y + 2.5f), 100f, this, false,true);
            specialBox.absoluteWidth = true;
            if (suicide) specialBox.addLine("#@suicide" + method + "-" + gender, 100f, true);
            if (!suicide) specialBox.addLine("#@kill" + method + "-" + killerGender + "2" + gender, 100f, true);
            specialBox.boxColor = Color.DarkRed;
            specialBox.addAnimation("expand 1");
            specialBox.addAnimation("flash");
            specialBox.addAnimation("wait 2000");
            specialBox.addAnimation("collapse 1");
            specialBox.setBG(false);
            specialBox.ignoreAlpha = true;
            showSpcBox = true;
            // Interrogation leaves the person alive and runs a 4000 ms pause with a custom speech
            // line. The false argument keeps it from counting as a player brand.
            if (method != "wInterrogation")
            {
                alive = false;
                myColor = 2;
            }
            else
            {
                List<string> key = new List<string>();
                List<string> intent = new List<string>();
                key.Add("custom @I'm being interrogated@#0");
                intent.Add("wait #4000");
                brand(intent,key,false);

            }
            // Rumble and sound happen only when the person was on screen at the last checkCamera
            // call.
            if (visibleInCamera)
            {
                Rumble.makeRumble(1, 1, 1000);
                playDeathSound(method, suicide);
            }
            // Runs for interrogation too, so an interrogated person leaves the branded list even
            // though the new script keeps branded set.
            if (MissionControl.brandedList.Contains(this)) MissionControl.brandedList.Remove(this);
        }

        /// <summary>
        /// wBat and wHands have a separate sound for suicide; a method not listed plays nothing.
        /// </summary>
        private void playDeathSound(string method, bool suicide)
        {
            if (method == "wPistol")
            {
                Sound.Play("gunshot");
            }
            if (method == "wBroom")
            {
                Sound.Play("broom");
            }
            if (method == "wBottle")
            {
                Sound.Play("bottle");
            }
            if (method == "wStapler")
            {
                Sound.Play("stapler");
            }
            if (method == "wBat")
            {
                if(suicide)Sound.Play("bat_suicide");
                else Sound.Play("bat");
            }
            if (method == "wHands")
            {
                if (suicide) Sound.Play("hanging");
                else Sound.Play("strangle");
            }
            if (method == "wKnife")
            {
                Sound.Play("knife");
            }
            if (method == "wInterrogation")
            {
                Sound.Play("interrogation");
            }
            if (method == "wKnee")
            {
                Sound.Play("knee");
            }
            if (method == "wArmbreak")
            {
                Sound.Play("armbreak");
            }
            if (method == "wEat")
            {
                Sound.Play("eat");
            }
        }

        /// <summary>
        /// Hands out at most one pending request per call, in the order target, kill, passerby,
        /// clearing each as it goes. For example, with targetFlag random and a kill report both
        /// pending, the first call returns target@random and the second returns the kill. Returns
        /// an empty string when nothing is pending.
        /// </summary>
        public string checkNeeds()
        {
            if (targetFlag != "")
            {
                string s = targetFlag;
                targetFlag = "";
                return "target"+"@"+s;
            }
            if (killFlag != "")
            {
                string s = killFlag;
                killFlag = "";
                return "kill" + "@" + s;
            }
            if (passerbyFlag)
            {
                passerbyFlag = false;
                return "passerbys";
            }
            return "";
        }

        /// <summary>
        /// Advances the script. With an empty list it builds a new one and starts its first command
        /// without popping; otherwise it pops the head, counts down the labels and starts the new
        /// head. Commands that neither walk nor wait finish once move finds no walk or tile route
        /// left.
        /// </summary>
        public void makeIntention()
        {
            if (stopped) return;
            if (intentions.Count == 0)
            {
                // An exhausted player brand is undone before the loop or the suicide check. The
                // person leaves the branded list, returns to baseColor and enters ripped's
                // confused pause.
                if (branded && myColor == 1)
                {
                    branded = false;
                    MissionControl.brandedList.Remove(this);
                    myColor = baseColor;
                    ripped();
                    return;
                }
                //reset after branded
                speed = origSpeed;
                // A Suicidal person with at least five kills, counted only for branded kills in
                // kill, gets a 3000 ms wait and then suicide. The pistol is used when it is in the
                // inventory.
                if (trait == "Suicidal" && kills >= 5)
                {
                    List<string> intent = new List<string>();
                    List<string> key = new List<string>();
                    key.Add("kill self#0");
                    intent.Add("wait #3000");
                    if (inventory.Contains("Pistol")) intent.Add("kill self wPistol");
                    else intent.Add("kill self wHands");
                    brand(intent,key,false);
                }
                else if (loop)
                {
                    // The stored loop script is installed again through brand; it counts as a
                    // player brand only when myColor is 1 at this point.
                    brand(loopIntentions,loopKeys,myColor==1);
                }
                else 
                {
                    keyIntentions = new List<string>();
                    // Tires Easily puts a 5000 ms wait before every routine, ahead of the shop
                    // label's counted steps.
                    if(trait=="Tires Easily") intentions.Add("wait #5000");
                    // With all three weights at 0.329999: below 0.329999 picks impulsive, below
                    // 0.659998 responsible, below 0.989997 fun. The remaining share of about 1
                    // percent is insane, or fun when canInsane is false.
                    double num = random.NextDouble();
                    if (num < impulsive)
                    {
                        addImpulsive();
                    }
                    else if (num >= impulsive && num < impulsive + responsible)
                    {
                        addResponsible();
                    }
                    else if (num >= impulsive && num >= impulsive + responsible && num < impulsive + responsible + fun)
                    {
                        addFun();
                    }
                    else
                    {
                        if (canInsane) addInsane();
                        else addFun();
                    }
                }
                // Rebuilt so the speech line matches the new first label.
                box = new MsgBox(position, 150f, this,true,false);
                box.addLine(name, 15f, true);
                box.addLine("Trait: " + trait, 15f, true);
                box.addLine(generateIntentionString(), 20f, true);
            }
            else
            {           
                // The finished head is kept in previousIntentions, which the chase code inspects.
                previousIntentions.Add(intentions.ElementAt(0));
                intentions.RemoveAt(0);
                // Each pop lowers every countdown by one. For example, addFun gives MovieTheater#0
                // and Home#2 with goto MovieTheater, enter, goto Home, enter. After two pops Home
                // reaches 0, and the head label is dropped at the moment goto Home becomes the
                // head.
                for (int i = 0; i < keyIntentions.Count; i++)
                {
                    keyIntentions[i] = keyIntentions[i].Split('#')[0] + "#" + (int.Parse(keyIntentions[i].Split('#')[1]) - 1);
                }
                // Only the head label is dropped per pop, and only when a second label exists; a
                // lone label stays until the script is replaced.
                if (keyIntentions.Count > 1 && int.Parse(keyIntentions[1].Split('#')[1]) <= 0)
                {
                    keyIntentions.RemoveAt(0);
                }
                box = new MsgBox(position, 150f, this,true,false);
                box.addLine(name, 15f, true);
                box.addLine("Trait: " + trait, 15f, true);
                box.addLine(generateIntentionString(), 20f, true);
                

            }
            // Starting any command clears done and movingWait; the first word selects the action.
            if (intentions.Count > 0)
            {
                done = false;
                movingWait = false;
                // Starts the walk, then looks ahead for a search that should run during it.
                if (intentions.ElementAt(0).Split(' ')[0] == "goto")
                {
                    travel(intentions.ElementAt(0).Split(' ')[1]);
                    int off = 1;
                    if (intentions.Count > 1)
                    {
                        // A goto CustomT directly followed by goto Custom is one walk in two
                        // steps, so the look-ahead starts after both.
                        if (intentions[0].StartsWith("goto CustomT") && intentions[1].StartsWith("goto Custom")) off=2;
                        // wait missionTarget or wait guard right after the walk starts now as a
                        // moving wait. At least one more entry must follow it, as the Count test
                        // requires.
                        if (intentions.Count > off+1 && (intentions[off] == "wait missionTarget" || intentions[off] == "wait guard"))
                        {
                            wait = intentions[off].Split(' ')[1];
                            movingWait = true;
                        }
                        // A target m#p step followed by wait forTarget resolves the target now and
                        // chases during the walk; again one more entry must follow.
                        if (intentions.Count > off+2 && intentions[off].Split(' ')[0] == "target" && intentions[off + 1] == "wait forTarget")
                        {
                            // m#p picks curMissions[m].missionPeople[p]; for example, target 2#0
                            // takes person 0 of mission 2.
                            target = MissionControl.curMissions[int.Parse(intentions[off].Split(' ')[1].Split('#')[0])].missionPeople[int.Parse(intentions[off].Split(' ')[1].Split('#')[1])];
                            wait = intentions[off + 1].Split(' ')[1];
                            movingWait = true;
                        }
                    }
                }
                // Walks from the outer entrance point along the lane to its inner end, using the
                // waypoint rules for the lane.
                if (intentions.ElementAt(0).Split(' ')[0] == "enter")
                {
                    setDestination(this.getEntranceEnd());
                }
                if (intentions.ElementAt(0).Split(' ')[0] == "buy")
                {
                    purchase(intentions.ElementAt(0).Split(' ')[1]);
                }
                if (intentions.ElementAt(0).Split(' ')[0] == "remove")
                {
                    inventory.Remove(intentions.ElementAt(0).Split(' ')[1]);
                }
                // kill target wBat hands target wBat to kill.
                if (intentions.ElementAt(0).Split(' ')[0] == "kill")
                {
                    kill(intentions[0].Split(' ')[1]+" "+intentions[0].Split(' ')[2]);
                }
                if (intentions.ElementAt(0).Split(' ')[0] == "wait")
                {
                    wait = intentions.ElementAt(0).Split(' ')[1];
                }
                // patrol <wait> <fields> sets both the wait and the seven-field patrol string that
                // checkPatrol works on.
                if (intentions.ElementAt(0).Split(' ')[0] == "patrol")
                {
                    wait = intentions[0].Split(' ')[1];
                    patrol = intentions[0].Split(' ')[2];
                }
                if (intentions.ElementAt(0).Split(' ')[0] == "detarget")
                {
                    target = null;
                }
                if (intentions.ElementAt(0).Split(' ')[0] == "target")
                {
                    target = MissionControl.curMissions[int.Parse(intentions[0].Split(' ')[1].Split('#')[0])].missionPeople[int.Parse(intentions[0].Split(' ')[1].Split('#')[1])];
                }
                if (intentions.ElementAt(0).Split(' ')[0] == "interact")
                {
                    interact(intentions[0].Split(' ')[1]);
                }
                if (intentions.ElementAt(0).Split(' ')[0] == "survey")
                {
                    survey();
                }
            }
        }

        /// <summary>
        /// r is uniform over 0 to 10. Values 0, 1, 2, 4 and 5 plan to kill a random target at its
        /// home entrance (buying the weapon first except for bare hands). Values 3, 6 and 7 plan
        /// suicide after 6000 ms. Values 8 to 10, 3 chances in 11, beg from two passersby at a
        /// random point on the x = 195 edge.
        /// </summary>
        void addInsane()
        {
            int r = random.Next(0, 11);
            //target then home
            if (r == 0)
            {
                keyIntentions.Add("kill target#0");
                intentions.Add("wait haveTarget");
                intentions.Add("goto targetHome");
                intentions.Add("goto Entrance");
                intentions.Add("wait forTarget");
                targetFlag = "random";
                intentions.Add("kill target wHands");
                intentions.Add("wait #4000");
                intentions.Add("detarget");
                addHome();
            }
            if (r == 1)
            {
                keyIntentions.Add("goto LiquorStore#0");
                intentions.Add("goto LiquorStore");
                intentions.Add("enter");
                intentions.Add("buy Alcohol");
                // Countdown 4 covers goto, enter, buy and wait haveTarget, so the kill label takes
                // over when goto targetHome becomes the head.
                keyIntentions.Add("kill target#4");
                intentions.Add("wait haveTarget");
                intentions.Add("goto targetHome");
                intentions.Add("goto Entrance");
                intentions.Add("wait forTarget");
                targetFlag = "random";
                intentions.Add("kill target wBottle");
                intentions.Add("wait #4000");
                intentions.Add("detarget");
                intentions.Add("remove Alcohol");
                addHome();
            }
            if (r == 2)
            {
                keyIntentions.Add("goto GunStore#0");
                intentions.Add("goto GunStore");
                intentions.Add("enter");
                intentions.Add("buy Pistol");
                keyIntentions.Add("kill target#4");
                intentions.Add("wait haveTarget");
                intentions.Add("goto targetHome");
                intentions.Add("goto Entrance");
                intentions.Add("wait forTarget");
                targetFlag = "random";
                intentions.Add("kill target wPistol");
                intentions.Add("wait #4000");
                intentions.Add("detarget");
                addHome();
            }
            if (r == 3)
            {
                keyIntentions.Add("kill self#0");
                intentions.Add("wait #6000");
                intentions.Add("kill self wHands");
            }
            if (r == 4)
            {
                keyIntentions.Add("goto SportsStore#0");
                intentions.Add("goto SportsStore");
                intentions.Add("enter");
                intentions.Add("buy Bat");
                keyIntentions.Add("kill target#4");
                intentions.Add("wait haveTarget");
                intentions.Add("goto targetHome");
                intentions.Add("goto Entrance");
                intentions.Add("wait forTarget");
                targetFlag = "random";
                intentions.Add("kill target wBat");
                intentions.Add("wait #4000");
                intentions.Add("detarget");
                addHome();
            }
            if (r == 5)
            {
                keyIntentions.Add("goto SportsStore#0");
                intentions.Add("goto SportsStore");
                intentions.Add("enter");
                intentions.Add("buy Knife");
                keyIntentions.Add("kill target#4");
                intentions.Add("wait haveTarget");
                intentions.Add("goto targetHome");
                intentions.Add("goto Entrance");
                intentions.Add("wait forTarget");
                targetFlag = "random";
                intentions.Add("kill target wKnife");
                intentions.Add("wait #4000");
                intentions.Add("detarget");
                addHome();
            }
            if (r == 6)
            {
                keyIntentions.Add("goto SportsStore#0");
                intentions.Add("goto SportsStore");
                intentions.Add("enter");
                intentions.Add("buy Knife");
                keyIntentions.Add("kill self#4");
                intentions.Add("wait #6000");
                intentions.Add("kill self wKnife");
            }
            if (r == 7)
            {
                keyIntentions.Add("goto GunStore#0");
                intentions.Add("goto GunStore");
                intentions.Add("enter");
                intentions.Add("buy Pistol");
                keyIntentions.Add("kill self#4");
                intentions.Add("wait #6000");
                intentions.Add("kill self wPistol");
            }
            switch (r)
            {
                case 8:
                case 9:
                // The beg plan waits for a passerby, interacts, pauses 5000 ms, lets go of the
                // target and pauses 1000 ms, twice, then goes home.
                case 10: keyIntentions.Add("interact beg$target#0");
                    int yy = random.Next(10, 190);
                    intentions.Add("goto Custom,195," + yy);
                    intentions.Add("wait passerBy");
                    intentions.Add("interact beg$target");
                    intentions.Add("wait #5000");
                    intentions.Add("detarget");
                    intentions.Add("wait #1000");
                    intentions.Add("wait passerBy");
                    intentions.Add("interact beg$target");
                    intentions.Add("wait #5000");
                    intentions.Add("detarget");
                    intentions.Add("wait #1000");

                    addHome();
                    break;

            }
        }


        /// <summary>
        /// Values 0 to 3 are shop trips. Values 4, 5 and 6 are passerby interactions on the x = 0
        /// edge that only a Greedy, Brave or Coward person may take; anyone else draws again by
        /// recursion.
        /// </summary>
        void addImpulsive()
        {
            int num = random.Next(0, 7);
            if (num == 0)
            {
                keyIntentions.Add("goto Bar#0");
                intentions.Add("goto Bar");
                intentions.Add("enter");
                intentions.Add("buy Alcohol");
                intentions.Add("remove Alcohol");
                addHome();
            }
            if (num == 1)
            {
                keyIntentions.Add("goto LiquorStore#0");
                intentions.Add("goto LiquorStore");
                intentions.Add("enter");
                intentions.Add("buy Alcohol");
                intentions.Add("remove Alcohol");
                addHome();
            }
            if (num == 2)
            {
                keyIntentions.Add("goto LiquorStore#0");
                intentions.Add("goto LiquorStore");
                intentions.Add("enter");
                intentions.Add("buy Alcohol");
                addHome();
                // In cases 2 and 3 the item stays in the inventory until after the trip home; in
                // cases 0 and 1 it is removed before leaving.
                intentions.Add("remove Alcohol");
            }
            if (num == 3)
            {
                keyIntentions.Add("goto SportsStore#0");
                intentions.Add("goto SportsStore");
                intentions.Add("enter");
                intentions.Add("buy Bat");
                addHome();
                intentions.Add("remove Bat");
            }
            if (num == 4)
            {
                if (trait != "Greedy")
                {
                    addImpulsive();
                    return;
                }
                keyIntentions.Add("interact con$target#0");
                int yy = random.Next(10, 190);
                intentions.Add("goto Custom,0," + yy);
                intentions.Add("wait passerBy");
                intentions.Add("interact con$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                intentions.Add("wait passerBy");
                intentions.Add("interact con$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                addHome();
            }
            if (num == 5)
            {
                if (trait != "Brave")
                {
                    addImpulsive();
                    return;
                }
                keyIntentions.Add("interact intimidate$target#0");
                int yy = random.Next(10, 190);
                intentions.Add("goto Custom,0," + yy);
                intentions.Add("wait passerBy");
                intentions.Add("interact intimidate$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                intentions.Add("wait passerBy");
                intentions.Add("interact intimidate$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                addHome();
            }
            if (num == 6)
            {
                if (trait != "Coward")
                {
                    addImpulsive();
                    return;
                }
                keyIntentions.Add("interact bribe$target#0");
                int yy = random.Next(10, 190);
                intentions.Add("goto Custom,0," + yy);
                intentions.Add("wait passerBy");
                intentions.Add("interact bribe$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                intentions.Add("wait passerBy");
                intentions.Add("interact bribe$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                addHome();
            }
        }

        /// <summary>
        /// The Home countdown equals the number of steps already queued, so the Home label takes
        /// over when goto Home becomes the head. For example, after goto Bar, enter, buy, remove it
        /// is Home#4.
        /// </summary>
        void addHome()
        {
            keyIntentions.Add("goto Home#" + intentions.Count);
            intentions.Add("goto Home");
            intentions.Add("enter");
        }


        /// <summary>
        /// Values 4 (Devout, on the y = 195 edge) and 5 (Clumsy, on the y = 0 edge) are trait-gated
        /// and draw again otherwise. Each accepted plan ends with the trip home.
        /// </summary>
        void addResponsible()
        {
            int num = random.Next(0, 6);
            if (num == 0)
            {
                keyIntentions.Add("goto GroceryStore#0");
                intentions.Add("goto GroceryStore");
                intentions.Add("enter");
                intentions.Add("buy Groceries");
                addHome();
                intentions.Add("remove Groceries");
            }
            if (num == 1)
            {
                keyIntentions.Add("goto Offices#0");
                intentions.Add("goto Offices");
                intentions.Add("enter");
                addHome();
            }
            if (num == 2)
            {
                keyIntentions.Add("goto OfficeStore#0");
                intentions.Add("goto OfficeStore");
                // Here buy comes before enter, so the item is added as soon as the store's tile is
                // reached.
                intentions.Add("buy Stapler");
                intentions.Add("enter");
                addHome();
                intentions.Add("remove Stapler");
            }
            if (num == 3)
            {
                keyIntentions.Add("goto OfficeStore#0");
                intentions.Add("goto OfficeStore");
                intentions.Add("buy Broom");
                intentions.Add("enter");
                addHome();
                intentions.Add("remove Broom");
            }
            if (num == 4)
            {
                if (trait != "Devout")
                {
                    addResponsible();
                    return;
                }
                keyIntentions.Add("interact preach$target#0");
                int yy = random.Next(10, 190);
                intentions.Add("goto Custom," + yy + ",195");
                intentions.Add("wait passerBy");
                intentions.Add("interact preach$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                intentions.Add("wait passerBy");
                intentions.Add("interact preach$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                addHome();
            }
            if (num == 5)
            {
                if (trait != "Clumsy")
                {
                    addResponsible();
                }
                else
                {
                    keyIntentions.Add("interact askhelp$target#0");
                    int yy = random.Next(10, 190);
                    intentions.Add("goto Custom," + yy + ",0");
                    intentions.Add("wait passerBy");
                    intentions.Add("interact askhelp$target");
                    intentions.Add("wait #5000");
                    intentions.Add("detarget");
                    intentions.Add("wait #1000");
                    intentions.Add("wait passerBy");
                    intentions.Add("interact askhelp$target");
                    intentions.Add("wait #5000");
                    intentions.Add("detarget");
                    intentions.Add("wait #1000");
                    addHome();
                }
            }
        }

        /// <summary>
        /// Values 0 to 2 are outings; 3 (Flirtatious, y = 0 edge), 4 (Single Minded, x = 195 edge)
        /// and 5 (Talkative, y = 0 edge) are trait-gated and draw again otherwise.
        /// </summary>
        void addFun()
        {
            int num = random.Next(0, 6);
            if (num == 0)
            {
                keyIntentions.Add("goto MovieTheater#0");
                intentions.Add("goto MovieTheater");
                intentions.Add("enter");
                addHome();
            }
            if (num == 1)
            {
                keyIntentions.Add("goto ShoppingMall#0");
                intentions.Add("goto ShoppingMall");
                intentions.Add("enter");
                addHome();
            }
            if (num == 2)
            {
                keyIntentions.Add("goto Restaurant#0");
                intentions.Add("goto Restaurant");
                intentions.Add("enter");
                addHome();
            }
            if (num == 3)
            {
                if (trait != "Flirtatious")
                {
                    addFun();
                    return;
                }
                keyIntentions.Add("interact flirt$target#0");
                int yy = random.Next(10, 190);
                intentions.Add("goto Custom," + yy + ",0");
                intentions.Add("wait passerBy");
                intentions.Add("interact flirt$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                intentions.Add("wait passerBy");
                intentions.Add("interact flirt$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                addHome();
            }
            if (num == 4)
            {
                if (trait != "Single Minded")
                {
                    addFun();
                    return;
                }
                keyIntentions.Add("interact trip$target#0");
                int yy = random.Next(10, 190);
                intentions.Add("goto Custom,195," + yy);
                intentions.Add("wait passerBy");
                intentions.Add("interact trip$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                intentions.Add("wait passerBy");
                intentions.Add("interact trip$target");
                intentions.Add("wait #5000");
                intentions.Add("detarget");
                intentions.Add("wait #1000");
                addHome();
            }
            if (num == 5)
            {
                if (trait != "Talkative")
                {
                    addFun();
                }
                else
                {
                    keyIntentions.Add("interact chat$target#0");
                    int yy = random.Next(10, 190);
                    intentions.Add("goto Custom," + yy + ",0");
                    intentions.Add("wait passerBy");
                    intentions.Add("interact chat$target");
                    intentions.Add("wait #5000");
                    intentions.Add("detarget");
                    intentions.Add("wait #1000");
                    intentions.Add("wait passerBy");
                    intentions.Add("interact chat$target");
                    intentions.Add("wait #5000");
                    intentions.Add("detarget");
                    intentions.Add("wait #1000");
                    addHome();
                }
            }
        }

        /// <summary>
        /// Passes only the current tile number on to MissionControl.
        /// </summary>
        void survey()
        {
            MissionControl.surveyTile(tile.Number);
        }

        /// <summary>
        /// Named places resolve through the current tile's Nearest list, using the tag's position
        /// in NearestTags as the index, so the two lists must stay aligned. Custom,x,y walks inside
        /// the current tile; CustomT,n walks to tile n.
        /// </summary>
        void travel(string location)
        {
            if (location == "Home")
            {
                setTileDestination(home);
            }
            if (location == "Entrance")
            {
                setDestination(getEntrancePt());
            }
            if (location == "Bar")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("bar")));
            }
            if (location == "GunStore")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("gun store")));
            }
            if (location == "LiquorStore")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("liquor store")));
            }
            if (location == "GroceryStore")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("grocery store")));
            }
            if (location == "Offices")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("offices")));
            }
            if (location == "MovieTheater")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("movie theater")));
            }
            if (location == "ShoppingMall")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("shopping mall")));
            }
            if (location == "Asylum")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("asylum")));
            }
            if (location == "SportsStore")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("sports store")));
            }
            if (location == "ResearchLab")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("research lab")));
            }
            if (location == "Restaurant")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("restaurant")));
            }
            if (location == "OfficeStore")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("office store")));
            }
            if (location == "ShippingDepot")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("shipping depot")));
            }
            if (location == "CellStation")
            {
                setTileDestination(tile.Nearest.ElementAt(findNearestIndex("cell station")));
            }
            // Needs target to be set, which the scripts arrange with a wait haveTarget step before
            // it.
            if (location == "targetHome")
            {
                setTileDestination(target.getHome());
            }
            // Values are parsed with Menu.USA, matching how checkWait and checkPatrol write them.
            if (location.Split(',')[0] == "Custom")
            {
                setDestination(new Vector2(float.Parse(location.Split(',')[1], Menu.USA), float.Parse(location.Split(',')[2], Menu.USA)));
            }
            if (location.Split(',')[0] == "CustomT")
            {
                setTileDestination(int.Parse(location.Split(',')[1]));
            }
            if (location.Split(' ')[0] == "Inside")
            {
                indoors = true;
            }
            if (location.Split(' ')[0] == "Outside")
            {
                indoors = false;
            }
        }

        /// <summary>
        /// Only the verb$target form does anything, and only with a target. It then reports through
        /// killFlag; for example, interact chat$target by a woman gives target$%chat$w.
        /// </summary>
        void interact(string arg)
        {
            if(arg.Split('$')[1]=="target")
            {
                if (target == null) return;
                killFlag = "target$%"+arg.Split('$')[0]+"$"+gender;
            }
        }

        /// <summary>
        /// arg is target wX or self wX, with the method taken from the second word.
        /// </summary>
        void kill(string arg)
        {
            string m = arg.Split(' ')[1];
            if (arg.Split(' ')[0] == "target")
            {
                if (target == null) return;
                // A target kill needs the 10 by 10 squares around both people to overlap and the
                // target to be alive; no tile check is made here.
                Rectangle me = new Rectangle((int)position.X - 5, (int)position.Y - 5, 10, 10);
                Rectangle them = new Rectangle((int)target.getPosition().X - 5, (int)target.getPosition().Y - 5, 10, 10);
                if (me.Intersects(them)&&target.alive)
                {
                    killFlag = "target$"+m+"$"+gender;
                   // Only when branded does this class record the death, mark the target dead,
                   // count the kill and move the mission eyes to the killer. wInterrogation is
                   // recorded as an interrogation, and the target stays alive.
                   if(branded)
                   {
                       if (m == "wInterrogation")
                       {
                           MissionControl.recordInterrogation(target, this);
                           Advancement.recordInterrogation(target, this);
                       }
                       else
                       {
                           MissionControl.recordDeath(target, this, m,false);
                           Advancement.RecordDeath(target, this, m, false);
                           target.alive = false;
                           kills++;
                           if (target.hasMissionEyes)
                           {
                               target.takeEyes();
                               giveEyes();
                           }
                       }
                   }
                }
            }
            // die is called first, so the death box and sound come before the records and the loss
            // of the eyes.
            if (arg.Split(' ')[0] == "self"&&alive)
            {
                die(m,true,null);
                if (branded)
                {
                    MissionControl.recordDeath(this, this, m, true);
                    Advancement.RecordDeath(this, this, m, true);
                }
                if (hasMissionEyes )
                {
                    takeEyes();
                }
            }
        }

        public void purchase(string item)
        {
            addToInventory(item);
        }

        /// <summary>
        /// Replaces the script with copies of l and k, so later changes to the caller's lists do
        /// not reach this person. done is set to true, so the next move pops the dummy head and
        /// starts the first real step.
        /// </summary>
        public void brand(List<string> l, List<string> k,bool player = false)
        {
            speed = origSpeed;
            // Player brands add 0.0075 for rage of at least 1 and again for anguish of at least 6;
            // for example, 0.045 becomes 0.06 with both.
            if (player && Player.rage >= 1) speed += .0075f;
            if (player && Player.anguish >= 6) speed += .0075f;
            branded = true;
            byPlayer = player;
            if (player)
            {
                myColor = 1;
                MissionControl.addToBrandedList(this);
                MissionControl.recordBrand(this);
            }  
            // Copies are taken before the dummy is inserted, so the caller's lists never gain it.
            intentions = new List<string>(l);
            keyIntentions = new List<string>(k);
            // A dummy is put first unless the list already starts with one, so lists saved from a
            // branded script are not given a second.
            if ((intentions.Count > 0 && intentions[0] != "dummy")||intentions.Count==0) intentions.Insert(0, "dummy");
            done = true;
            target = null;
            curPath = new List<int>();
            destList = new List<Vector2>();
            wait = "";
            oldWait = "";
            patrol = "";
            waitTimer = 0;
            destination = position;
            box = new MsgBox(position, 150f, this,true,false);
            box.addLine(name, 15f, true);
            box.addLine("Trait: " + trait, 15f, true);
            box.addLine(generateIntentionString(), 20f, true);
        }

        /// <summary>
        /// Snapshots the current script and labels for makeIntention to replay whenever the script
        /// runs out; Tires Easily gets a 5000 ms wait before each round.
        /// </summary>
        public void startLoop()
        {
            loopIntentions = new List<string>(intentions);
            loopKeys = new List<string>(keyIntentions);
            loop = true;
            if (trait == "Tires Easily") loopIntentions.Insert(0, "wait #5000");
        }

        public void stopLoop()
        {
            loopIntentions = new List<string>();
            loopKeys = new List<string>();
            loop = false;
        }

        /// <summary>
        /// Returns -1 when the tag is absent.
        /// </summary>
        int findNearestIndex(string s)
        {
            for (int i = 0; i < tile.NearestTags.Count; i++)
            {
                if (tile.NearestTags.ElementAt(i) == s)
                {
                    return i;
                }
            }
            return -1;

        }

        /// <summary>
        /// Midpoint of the tile edge chosen by Entrance 1 to 4, on the x = 0, y = 0, x = 195 and y
        /// = 195 edges in turn; any other value gives (0,0).
        /// </summary>
        private Vector2 getEntrancePt()
        {
            Vector2 en = new Vector2(0f, 0f);
            if (tile.Entrance == 1)
            {
                en = new Vector2(0f, 97.5f);
            }
            if (tile.Entrance == 2)
            {
                en = new Vector2(97.5f, 0f);
            }
            if (tile.Entrance == 3)
            {
                en = new Vector2(195f, 97.5f);
            }
            if (tile.Entrance == 4)
            {
                en = new Vector2(97.5f, 195f);
            }
            return en;
        }

        /// <summary>
        /// Inner end of the entrance lane: 50 units in from the edge for entrances 1 and 2, and 45
        /// in from 195 for 3 and 4.
        /// </summary>
        public Vector2 getEntranceEnd()
        {
            Vector2 end = new Vector2(0f, 0f);
            if (tile.Entrance == 1)
            {
                end = new Vector2(50f, 97.5f);
            }
            if (tile.Entrance == 2)
            {
                end = new Vector2(97.5f, 50f);
            }
            if (tile.Entrance == 3)
            {
                end = new Vector2(150f, 97.5f);
            }
            if (tile.Entrance == 4)
            {
                end = new Vector2(97.5f, 150f);
            }
            return end;
        }

        /// <summary>
        /// True when pt lies on the whole edge that holds the entrance, tested through the corner
        /// coordinates of that edge.
        /// </summary>
        public bool onEntranceSide(Vector2 pt)
        {
            if (tile.Entrance == 1)
            {
                if (pt.X == getPtFromCorner(1).X) { return true; }
            }
            if (tile.Entrance == 2)
            {
                if (pt.Y == getPtFromCorner(1).Y) { return true; }
            }
            if (tile.Entrance == 3)
            {
                if (pt.X == getPtFromCorner(2).X) { return true; }
            }
            if (tile.Entrance == 4)
            {
                if (pt.Y == getPtFromCorner(3).Y) { return true; }
            }
            return false;
        }

        /// <summary>
        /// True for points on the lane from the entrance point, excluded, to the inner end,
        /// included; for example, Entrance 1 accepts X in (0, 50] with Y equal to 97.5.
        /// </summary>
        public bool onEntranceLine(Vector2 pt)
        {
            if (tile.Entrance == 1)
            {
                if (pt.X > getEntrancePt().X && pt.X <= this.getEntranceEnd().X && pt.Y == this.getEntranceEnd().Y)
                { return true; }
            }
            if (tile.Entrance == 2)
            {
                if (pt.Y > getEntrancePt().Y && pt.Y <= this.getEntranceEnd().Y && pt.X == this.getEntranceEnd().X)
                { return true; }
            }
            if (tile.Entrance == 3)
            {
                if (pt.X >= this.getEntranceEnd().X && pt.X < getEntrancePt().X && pt.Y == this.getEntranceEnd().Y)
                { return true; }
            }
            if (tile.Entrance == 4)
            {
                if (pt.Y >= this.getEntranceEnd().Y && pt.Y < getEntrancePt().Y && pt.X == this.getEntranceEnd().X)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// Same mapping as the instance version, for callers that have a TileInfo but no Person.
        /// </summary>
        public static Vector2 getEntranceEnd(TileInfo info)
        {
            Vector2 end = new Vector2(0f, 0f);
            if (info.Entrance == 1)
            {
                end = new Vector2(50f, 97.5f);
            }
            if (info.Entrance == 2)
            {
                end = new Vector2(97.5f, 50f);
            }
            if (info.Entrance == 3)
            {
                end = new Vector2(150f, 97.5f);
            }
            if (info.Entrance == 4)
            {
                end = new Vector2(97.5f, 150f);
            }
            return end;
        }

        /// <summary>
        /// Corner 1 is (0,0), 2 is (195,0), 3 is (0,195) and 4 is (195,195); any other number gives
        /// (0,0).
        /// </summary>
        public static Vector2 getPtFromCorner(int corner)
        {
            if (corner == 1)
            {
                return new Vector2(0f, 0f);
            }
            else if (corner == 2)
            {
                return new Vector2(195f, 0f);
            }
            else if (corner == 3)
            {
                return new Vector2(0f, 195f);
            }
            else if (corner == 4)
            {
                return new Vector2(195f, 195f);
            }
            else return new Vector2(0f, 0f);
        }
        
        /// <summary>
        /// Neighbouring tile numbers differ by 1 between columns and by Width between rows, as
        /// setTileDestination builds them. The corner returned lies on the shared edge, on the half
        /// of the tile the person is in; for example, heading to Number + 1 from quadrant 3 gives
        /// corner 4. The same tile returns the quadrant, and a non-neighbour returns 0.
        /// </summary>
        public int getCorner(TileInfo curTile, TileInfo destTile)
        {
            if (destTile.Number == curTile.Number + 1)
            {
                if (getQuadrant(position) == 1 || getQuadrant(position) == 2)
                {
                    return 2;
                }
                if (getQuadrant(position) == 3 || getQuadrant(position) == 4)
                {
                    return 4;
                }
            }
            if (destTile.Number == curTile.Number - 1)
            {
                if (getQuadrant(position) == 1 || getQuadrant(position) == 2)
                {
                    return 1;
                }
                if (getQuadrant(position) == 3 || getQuadrant(position) == 4)
                {
                    return 3;
                }
            }
            if (destTile.Number == curTile.Number - curTile.Width)
            {
                if (getQuadrant(position) == 1 || getQuadrant(position) == 3)
                {
                    return 1;
                }
                if (getQuadrant(position) == 2 || getQuadrant(position) == 4)
                {
                    return 2;
                }
            }
            if (destTile.Number == curTile.Number + curTile.Width)
            {
                if (getQuadrant(position) == 1 || getQuadrant(position) == 3)
                {
                    return 3;
                }
                if (getQuadrant(position) == 2 || getQuadrant(position) == 4)
                {
                    return 4;
                }
            }

            if (destTile.Number == curTile.Number)
            {
                return getQuadrant(position);
            }
            else return 0;
        }

        /// <summary>
        /// Splits at 100 rather than at the 97.5 midline, and points on 100 fall in the
        /// lower-numbered quadrant. For example, (100,150) is 3 and (101,150) is 4.
        /// </summary>
        public int getQuadrant(Vector2 pt)
        {
            if (pt.X <= 100 && pt.Y <= 100)
            {
                return 1;
            }
            else if (pt.X > 100 && pt.Y <= 100)
            {
                return 2;
            }
            else if (pt.X <= 100 && pt.Y > 100)
            {
                return 3;
            }
            else if (pt.X > 100 && pt.Y > 100)
            {
                return 4;
            }
            else return 0;
        }
        /// <summary>
        /// Builds destList from the current position by calling findSubDestination until dest has
        /// been appended.
        /// </summary>
        public void setDestination(Vector2 dest)
        {
            destList.Clear();
            destList.Add(position);
            while (!destList.Contains(dest))
            {
                findSubDestination(dest);
                // After more than 1000 waypoints the goal becomes the current position. That
                // position is already in the fresh list, so the loop ends with a walk of zero
                // length.
                if (destList.Count > 1000)
                {
                    dest = position;
                    destList.Clear();
                    destList.Add(position);
                }
            }
            // destination starts at the start point, which move pops on the first frame.
            destination = destList.ElementAt(0);
            reachedDestination = false;
        }



        /// <summary>
        /// Candidates are the corners at the ends of the edges pt lies on: two on an edge, three at
        /// a corner point, and only corner 1 for an interior point. The candidate nearest dest
        /// wins, the first in list order on a tie. For example, pt (0,50) and dest (195,195) give
        /// about 275.8 for (0,0) and 195 for (0,195), so the result is 3.
        /// </summary>
        int getClosestCorner(Vector2 pt, Vector2 dest)
        {
            List<int> corners = new List<int>();
            if (pt.Y == 0)
            {
                if (!corners.Contains(1))
                {
                    corners.Add(1);
                }
                if (!corners.Contains(2))
                {
                    corners.Add(2);
                }
            }
            if (pt.X == 0)
            {
                if (!corners.Contains(1))
                {
                    corners.Add(1);
                }
                if (!corners.Contains(3))
                {
                    corners.Add(3);
                }
            }
            if (pt.Y == 195)
            {
                if (!corners.Contains(3))               {
                    corners.Add(3);
                }
                if (!corners.Contains(4))
                {
                    corners.Add(4);
                }
            }
            if (pt.X == 195)
            {
                if (!corners.Contains(2))
                {
                    corners.Add(2);
                }
                if (!corners.Contains(4))
                {
                    corners.Add(4);
                }
            }
            // Interior starting points, such as an inner lane end, fall back to corner 1.
            if (corners.Count == 0) corners.Add(1);
            List<Vector2> pts = new List<Vector2>();
            foreach (int i in corners)
            {
                pts.Add(getPtFromCorner(i));
            }
            List<float> dists = new List<float>();
            foreach (Vector2 p in pts)
            {
                dists.Add(distance(p, dest));
            }
            float min = dists.Min();
            for (int i = 0; i < dists.Count; i++)
            {
                if (dists.ElementAt(i) == min)
                {
                    return corners.ElementAt(i);
                }
            }
            return -1;

        }

        float distance(Vector2 v1, Vector2 v2)
        {
            return ((float)Math.Sqrt(Math.Pow(v2.X - v1.X, 2) + Math.Pow(v2.Y - v1.Y, 2)));
        }

        /// <summary>
        /// Appends one or two waypoints toward dest, so each leg runs along a tile edge, along the
        /// entrance lane, or straight along one axis. The entrance rules come first, then a Y move
        /// and an X move are each considered against the newest waypoint.
        /// </summary>
        void findSubDestination(Vector2 dest)
        {
            bool foundSubDest = false;
            // The lane is entered only from its outer point or from a point already on it. For
            // example, with Entrance 1 from (0,0) to (50,97.5), the side rule below adds (0,97.5),
            // and the next call adds the lane end.
            if (onEntranceLine(dest))//go through enterance
            {
                if ((destList.ElementAt(destList.Count - 1) == getEntrancePt()) || onEntranceLine(destList[destList.Count - 1]))
                {
                    destList.Add(dest);
                    foundSubDest = true;
                }
            }

            Vector2 lastPt = destList.ElementAt(destList.Count - 1);
            if (!foundSubDest)
            {
                if (onEntranceLine(lastPt))
                {
                    destList.Add(getEntrancePt());
                    foundSubDest = true;
                }
            }
            if (!foundSubDest)
            {
                if (onEntranceSide(lastPt) && onEntranceLine(dest))//continue up to enterance
                {
                    destList.Add(getEntrancePt());
                    foundSubDest = true;
                }
            }
            // Reads as: dest has larger Y than the last point, or smaller Y and no waypoint was
            // added in this call. Go straight when X already matches, otherwise to the nearest
            // edge corner. For example, from (0,50) toward (100,195) this adds (0,195).
            if (!(dest.Y <= destList.ElementAt(destList.Count - 1).Y) || !(!(dest.Y < destList.ElementAt(destList.Count - 1).Y) || foundSubDest))
            {
                if (destList.ElementAt(destList.Count - 1).X == dest.X)//up 
                {
                    destList.Add(dest);
                    foundSubDest = true;
                }
                else
                {
                    destList.Add(getPtFromCorner(getClosestCorner(destList.ElementAt(destList.Count - 1), dest)));
                    foundSubDest = true;
                }
            }
            // The same rule for X against the waypoint just added, so in the example above
            // (100,195) follows at once because Y already matches.
            if (!(dest.X <= destList.ElementAt(destList.Count - 1).X) || !(!(dest.X < destList.ElementAt(destList.Count - 1).X) || foundSubDest))
            {
                if (destList.ElementAt(destList.Count - 1).Y == dest.Y)
                {
                    destList.Add(dest);
                    foundSubDest = true;
                }
                else
                {
                    destList.Add(getPtFromCorner(getClosestCorner(destList.ElementAt(destList.Count - 1), dest)));
                    foundSubDest = true;
                }
            }
        }

        /// <summary>
        /// Builds an L-shaped tile route of column steps (±1) and row steps (±Width). For example,
        /// with Width 5, going from tile 7 to tile 19 (two columns and two rows on) with X below
        /// 100 goes rows first and gives 12, 17, 18, 19.
        /// </summary>
        public void setTileDestination(int tileNum)
        {
            curPath.Clear();
            curPath.Add(tile.Number);
            TileInfo destTile = new TileInfo(tileNum, tile.Width, tile.Height);
            string next = "";
            bool hor = false;
            bool vert = false;
            //chose to go hor first or ver first
            if (destTile.Column < tile.Column)
            {
                // Heading to a lower column, the horizontal leg comes first only from the X < 100
                // half; heading to a higher column, only from the other half. In the same column,
                // horizontal first adds nothing.
                if (position.X < 100)
                {
                    next = "hor";
                }
                else
                {
                    next = "vert";
                }
            }
            if (destTile.Column > tile.Column)
            {
                if (position.X < 100)
                {
                    next = "vert";
                }
                else
                {
                    next = "hor";
                }
            }
            if (next == "") { next = "hor"; }
            // Each leg runs once. When the vertical leg comes first, the horizontal leg follows on
            // the second pass.
            while (!(vert&&hor))
            {
                if (next == "hor" && !hor)
                {
                    int d = destTile.Column - tile.Column;
                    for (int i = 0; i < Math.Abs(d); i++)
                    {
                        if (d > 0)
                        {
                            curPath.Add(curPath.ElementAt(curPath.Count - 1) + 1);
                        }
                        if (d < 0)
                        {
                            curPath.Add(curPath.ElementAt(curPath.Count - 1) - 1);
                        }
                    }
                    next = "vert";
                    hor = true;
                }
                if (next == "vert" && !vert)
                {
                    int d = destTile.Row - tile.Row;
                    for (int i = 0; i < Math.Abs(d); i++)
                    {
                        if (d > 0)
                        {
                            curPath.Add(curPath.ElementAt(curPath.Count - 1) + tile.Width);
                        }
                        if (d < 0)
                        {
                            curPath.Add(curPath.ElementAt(curPath.Count - 1) - tile.Width);
                        }
                    }
                    next = "hor";
                    vert = true;
                }
            }
            // The starting tile was only a seed for the arithmetic, so curPath begins with the
            // first tile to enter.
            curPath.RemoveAt(0);
        }

        /// <summary>
        /// Also sets gender, m or w with equal chance, before drawing a first name from that
        /// gender's list and a surname from the shared list. These are the first draws of the
        /// constructor's sequence.
        /// </summary>
        public string generateName()
        {
            int num;
            string name = "";
            List<string> firstName = new List<string>();
            List<string> lastName = new List<string>();
            if (random.NextDouble() > .5)
            {
                gender = "m";
                firstName.Add("Paul");
                firstName.Add("Tom");
                firstName.Add("Andrew");
                firstName.Add("Jonathan");
                firstName.Add("Ben");
                firstName.Add("Daniel");
                firstName.Add("Nathan");
                firstName.Add("Tim");
                firstName.Add("Derrick");
                firstName.Add("Peter");
                firstName.Add("Marcus");
                firstName.Add("Mark");
                firstName.Add("Jason");
                firstName.Add("William");
                firstName.Add("Nick");
                firstName.Add("Alex");
                firstName.Add("Robert");
                firstName.Add("Thomas");
                firstName.Add("Michael");
                firstName.Add("Larry");
                firstName.Add("Leonard");
                firstName.Add("Matthew");
                firstName.Add("Joseph");
            }
            else
            {
                gender = "w";
                firstName.Add("Catelyn");
                firstName.Add("Alice");
                firstName.Add("Mary");
                firstName.Add("Elizabeth");
                firstName.Add("Margaret");
                firstName.Add("Ashly");
                firstName.Add("Beth");
                firstName.Add("Jane");
                firstName.Add("Rebecca");
                firstName.Add("Jessica");
                firstName.Add("Roberta");
                firstName.Add("Alisson");
                firstName.Add("Jennifer");
                firstName.Add("Janice");
                firstName.Add("Tiff");
                firstName.Add("Nancy");
                firstName.Add("Nan");
                firstName.Add("Ella");
                firstName.Add("Rhonda");
                firstName.Add("Anne");
                firstName.Add("Sarah");
            }
            lastName.Add("Smith");
            lastName.Add("Williams");
            lastName.Add("Johnson");
            lastName.Add("Rivers");
            lastName.Add("Harris");
            lastName.Add("Robertson");
            lastName.Add("Jacobs");
            lastName.Add("Morris");
            lastName.Add("Gibson");
            lastName.Add("Roland");
            lastName.Add("Hamilton");
            lastName.Add("Rhodes");
            lastName.Add("Hunter");
            lastName.Add("Jamison");
            lastName.Add("Mulger");
            lastName.Add("Coven");
            lastName.Add("Jones");
            lastName.Add("Andrews");
            lastName.Add("Tyler");
            lastName.Add("Manders");
            lastName.Add("Manderson");
            lastName.Add("Waters");
            lastName.Add("Richardson");
            lastName.Add("Carlile");
            lastName.Add("Wesley");
            lastName.Add("Copenhagen");
            lastName.Add("Tod");
            lastName.Add("Edwards");
            num = random.Next(firstName.Count);
            name = firstName.ElementAt(num);
            name += " ";
            num = random.Next(lastName.Count);
            name += lastName.ElementAt(num);

            return name;
        }

        /// <summary>
        /// Uniform over the 13 traits, 1 chance in 13 each.
        /// </summary>
        string generateTrait()
        {
            int num;
            List<string> traits = new List<string>();
            traits.Add("Greedy");
            traits.Add("Flirtatious");
            traits.Add("Generous");
            traits.Add("Devout");
            traits.Add("Single Minded");
            traits.Add("Easily Deceived");
            traits.Add("Coward");
            traits.Add("Brave");
            traits.Add("Slow");
            traits.Add("Clumsy");
            traits.Add("Talkative");
            traits.Add("Suicidal");
            traits.Add("Tires Easily");
            num = random.Next(traits.Count);

            return traits.ElementAt(num);
        }

        public List<string> getIntentions()
        {
            return intentions;
        }

        public List<string> getPreviousIntentions()
        {
            return previousIntentions;
        }

        /// <summary>
        /// Turns the first label into speech text. goto labels become going-to phrases, and a place
        /// not listed gives empty text. kill, interact and interrogate labels name the target or
        /// someone; custom labels use the text between the first two @ signs. No labels, enter, and
        /// unmatched labels give an empty string.
        /// </summary>
        public string generateIntentionString()
        {
            string key = "";
            string str = "";
            if (keyIntentions.Count > 0) key = keyIntentions[0].Split('#')[0];
            if (key.Split(' ')[0] == "goto")
            {
                str = "I'm going ";
                string s = key.Split(' ')[1];
                if (s == "Bar")
                {
                    str += "to the bar";
                }
                if (s == "GunStore")
                {
                    str += "to the gun store";
                }
                if (s == "LiquorStore")
                {
                    str += "to the liquor store";
                }
                if (s == "GroceryStore")
                {
                    str += "to the grocery store";
                }
                if (s == "Offices")
                {
                    str += "to work";
                }
                if (s == "MovieTheater")
                {
                    str += "to the movie theater";
                }
                if (s == "ShoppingMall")
                {
                    str += "to the shopping mall";
                }
                if (s == "SportsStore")
                {
                    str += "to the sports store";
                }
                if (s == "Restaurant")
                {
                    str += "out to eat";
                }
                if (s == "OfficeStore")
                {
                    str += "to the office store";
                }
                if (s == "ShippingDepot")
                {
                    str += "to the shipping depot";
                }
                if (s == "CellStation")
                {
                    str += "to the cell station";
                }
                if (s == "Somewhere")
                {
                    str += "somewhere.";
                }
                if (s == "Home")
                {
                    str += "home";
                }
                // An unrecognised place leaves only the prefix, which is blanked rather than shown
                // half-finished.
                if (str == "I'm going ") str = "";
            }
            if (key.Split(' ')[0] == "enter")
            {
                str = "";
            }
            if (key.Split(' ')[0] == "kill")
            {
                if (key.Split(' ')[1] == "branded")
                {
                    str = "I'm patrolling for branded";
                }
                else
                {
                    str = "I'm going to kill ";
                    if (key.Split(' ')[1] == "self")
                    {
                        str += "myself";
                    }
                    else
                    {
                        if (target != null) str += target.getName(); else str += "someone";
                    }
                }
            }
            if (key == "confused")
            {
                str = "????";
            }
            if (key.Split(' ')[0] == "wait")
            {
                if (key == "wait")
                {
                    str = "I'm waiting around";
                }
            }
            if (key.Split(' ')[0] == "custom")
            {
                str = key.Split('@')[1];
            }
            if (key.Split(' ')[0] == "interrogate")
            {
                str = "I'm going to interrogate ";
                if (target != null) str += target.getName(); else str += "someone";
            }
            if (key.Split(' ')[0] == "interact")
            {
                str = "I'm going to ";
                string s = "";
                string b = key.Split(' ')[1].Split('$')[0];
                if (b == "bribe") s = "bribe ";
                if (b == "flirt") s = "flirt with ";
                if (b == "beg") s = "plead with ";
                if (b == "preach") s = "preach to ";
                if (b == "con") s = "con ";
                if (b == "intimidate") s = "intimidate ";
                if (b == "askhelp") s = "get help from ";
                if (b == "trip") s = "trip ";
                if (b == "chat") s = "chat with ";
                str += s;
                if (target != null) str += target.getName(); else str += "someone";
            }
            if (key.Split(' ')[0] == "distracted")
            {
                str = "I'm being distracted";
            }
            if(key.StartsWith("readtraits"))
            {
                str = "I'm surveying the area";
            }
            return str;
        }

        public void addRemoveExtraInfo()
        {
            if(!showExtra)
            {
                showExtra = true;
            }
        }

        public List<string> getInventory()
        {
            return inventory;
        }

        /// <summary>
        /// Projects to screen space (tile.Position plus local position, minus camera, times scale).
        /// Each axis outside the title-safe area is pinned 20 pixels inside it. For example, with a
        /// safe-area right edge of 1200 and a projected (1500,300), the result is (1180,300).
        /// </summary>
        public Vector2 getOffscreenArrow(Vector2 camera,float scale)
        {
            int same = 0;
            Vector2 adjustedPosition = new Vector2(tile.Position.X + position.X - camera.X,tile.Position.Y+position.Y-camera.Y);
            adjustedPosition.X *= scale;
            adjustedPosition.Y *= scale;
            Vector2 drawnPos = new Vector2(-100, -100);
            if (adjustedPosition.X > Game1.titleSafeArea.Right)
            {
                drawnPos.X = Game1.titleSafeArea.Right - 20 - same;
            }
            if (adjustedPosition.X < Game1.titleSafeArea.X)
            {
                drawnPos.X = 20 + Game1.titleSafeArea.X + same;
            }
            if (adjustedPosition.Y < Game1.titleSafeArea.Y)
            {
                drawnPos.Y = 20 + Game1.titleSafeArea.Y + same;
            }
            if (adjustedPosition.Y > Game1.titleSafeArea.Bottom)
            {
                drawnPos.Y = Game1.titleSafeArea.Bottom - 20 - same;
            }
            // -100 marks an axis that was not pinned; it takes the projected value, so a point
            // fully inside comes back unchanged.
            if (drawnPos.X < 0) drawnPos.X = adjustedPosition.X;
            
            if (drawnPos.Y < 0) drawnPos.Y = adjustedPosition.Y;
            return drawnPos;
        }

        /// <summary>
        /// Drops script, labels, routes, waits, patrol and target, and leaves the branded list with
        /// colour 0. Unlike ripped it queues nothing, so the next move generates a fresh routine.
        /// </summary>
        internal void clearIntentions()
        {
            branded = false;
            MissionControl.brandedList.Remove(this);
            myColor = 0;
            intentions = new List<string>();
            keyIntentions = new List<string>();
            done = true;
            target = null;
            curPath = new List<int>();
            destList = new List<Vector2>();
            wait = "";
            oldWait = "";
            patrol = "";
            waitTimer = 0;
            destination = position;
        }

        /// <summary>
        /// Sets the shown colour too, unlike giveEyes, which changes only baseColor.
        /// </summary>
        public void setBaseColor(int c)
        {
            baseColor = c;
            myColor = c;
        }

        /// <summary>
        /// Makes this person the eye bearer and a mission target. The shown colour follows when a
        /// player brand ends and myColor returns to baseColor.
        /// </summary>
        public void giveEyes()
        {
            baseColor = 3;
            hasMissionEyes = true;
            MissionControl.addMissionTargets(this);
            MissionControl.eyeBearer = this;
        }

        /// <summary>
        /// Undoes giveEyes and sets both colours to 0 through setBaseColor.
        /// </summary>
        public void takeEyes()
        {
            setBaseColor(0);
            hasMissionEyes = false;
            MissionControl.removeMissionTarget(this);
            MissionControl.eyeBearer = null;
        }

        /// <summary>
        /// A distraction works only when method is the one mapped to this person's trait; for
        /// example, chat works on a Talkative person.
        /// </summary>
        public void distract(string method,Person init)
        {
            Dictionary<string,string> traitDict = new Dictionary<string,string>();
            traitDict.Add("Greedy","bribe");
            traitDict.Add("Flirtatious","flirt");
            traitDict.Add("Generous","beg");
            traitDict.Add("Devout","preach");
            traitDict.Add("Easily Deceived","con");
            traitDict.Add("Coward","intimidate");
            traitDict.Add("Brave","askhelp");
            traitDict.Add("Clumsy","trip");
            traitDict.Add("Talkative","chat");
            // The distracted person waits for the initiator and then pauses 5000 ms under the
            // label distracted target.
            if (traitDict.ContainsKey(trait) && traitDict[trait] == method)
            {
                List<string> intent = new List<string>();
                List<string> key = new List<string>();
                key.Add("distracted target#0");
                intent.Add("wait forTarget");
                intent.Add("wait #5000");
                brand(intent,key,false);
                // Set after brand because brand clears target.
                target = init;
                Advancement.RecordDistract(this, init, method);
            }
            else
            {
                // A failed attempt holds the initiator with a 5000 ms timer wait instead.
                init.wait = "#5000";
            }
        }

        /// <summary>
        /// Non-Slow traits draw a new speed from the seeded Random, which shifts every later draw
        /// for this person.
        /// </summary>
        internal void setTrait(string t)
        {
            trait = t;
            if (trait == "Slow")
            {
                speed = .018f;
            }
            else
            {
                speed = .04f + (float)random.NextDouble() * .01f;
            }
            origSpeed = speed;
        }

        /// <summary>
        /// Sets origSpeed too, so chases and brands return to this value.
        /// </summary>
        public void setSpeed(float s)
        {
            speed = s;
            origSpeed = s;
        }
    }
}
