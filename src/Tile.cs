/*
 * Holds one square tile with a building type, the people walking on it in tile-relative
 * coordinates, and the drawing of its border, building, entrance and crosswalks. Each update fills
 * an apartments tile once, applies queued kill or distraction orders, moves everyone, and moves
 * people who report a transfer out of pop into a queue. checkTransfer, getTransfer and
 * clearTransfer expose that queue front first. addPerson takes a person in from a neighbouring
 * tile, re-bases its position and lights the crosswalk it used. addInfo must run before update,
 * addPerson or the entrance getters, since they read info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hypno
{
    public class Tile
    {
        /// <summary>
        /// World position of the tile's top-left corner; people's positions are relative to it and
        /// are added to it in checkStops and drawing.
        /// </summary>
        private Vector2 position;
        private string type;
        private List<Person> pop;
        /// <summary>
        /// People leaving this tile, front first; update appends to it and only clearTransfer
        /// removes from it.
        /// </summary>
        private List<Person> transferList = new List<Person>();
        private TileInfo info;
        /// <summary>
        /// True while transferList holds anyone.
        /// </summary>
        private bool transferFlag = false;
        /// <summary>
        /// One flag per crosswalk, set by addPerson and cleared by Draw once nobody stands on that
        /// crosswalk.
        /// </summary>
        private bool[] crosswalkOn = new bool[8];
        private bool populated = false;
        /// <summary>
        /// Each entry is x, y, width, height relative to the tile, and each strip reaches 20 units
        /// past a tile corner.
        /// </summary>
        private Vector4[] crosswalk = new Vector4[8];
        private Vector4 entranceRect;
        private int entrance; //0 is no, 1 is left, 2 is up , 3 is right, 4 is down
        /// <summary>
        /// Parallel with killInits, killMethods and killGenders: the same index in all four is one
        /// queued order.
        /// </summary>
        private List<Person> killFlag = new List<Person>();
        private List<Person> killInits = new List<Person>();
        private List<string> killMethods = new List<string>();
        private List<string> killGenders = new List<string>();
        private Color ringColor=Color.Black;
        private bool showRing = false;
        /// <summary>
        /// Seeded from the constructor, so a tile with the same seed and the same call order hands
        /// out the same person seeds.
        /// </summary>
        private Random random;
        

        public Tile(Vector2 startingPosition, string name, int ent, int seed)
        {
            position = startingPosition;
            type = name;
            pop = new List<Person>();
            entrance = ent;
            createCrosswalks();
            createEntrance();
            this.random = new Random(seed);
        }

        public string getTileType()
        {
            return type;
        }

        public List<Person> getPop()
        {
            return pop;
        }

        /// <summary>
        /// Two strips per corner, one horizontal 20x5 and one vertical 5x20: indices 0 and 1 are
        /// top-left, 2 and 3 top-right, 4 and 5 bottom-left, 6 and 7 bottom-right.
        /// </summary>
        private void createCrosswalks()
        {
            crosswalk[0] = new Vector4(-20, 0, 20, 5);
            crosswalk[1] = new Vector4(0, -20, 5, 20);
            crosswalk[2] = new Vector4(195, -20, 5, 20);
            crosswalk[3] = new Vector4(200, 0, 20, 5);
            crosswalk[4] = new Vector4(-20, 195, 20, 5);
            crosswalk[5] = new Vector4(0, 200, 5, 20);
            crosswalk[6] = new Vector4(195, 200, 5, 20);
            crosswalk[7] = new Vector4(200, 195, 20, 5);
        }

        /// <summary>
        /// The strip runs 5 units wide from the chosen tile edge to the building's edge at 50 or
        /// 150; Draw skips it when entrance is 0.
        /// </summary>
        private void createEntrance()
        {
            if(entrance == 1)
            {
                entranceRect = new Vector4(0, 97, 50, 5);
            }
            if(entrance == 2)
            {
                entranceRect = new Vector4(97, 0, 5, 50);
            }
            if(entrance == 3)
            {
                entranceRect = new Vector4(148, 97, 52, 5);
            }
            if (entrance == 4)
            {
                entranceRect = new Vector4(97, 150, 5, 50);
            }
        }

        public void enableRing(Color c)
        {
            showRing = true;
            ringColor = c;
        }

        public void disableRing()
        {
            showRing = false;
        }

        

        /// <summary>
        /// Copies the entrance code into info because getEntrancePt and getEntranceEnd read it from
        /// there.
        /// </summary>
        public void addInfo(TileInfo tileInfo)
        {
            info = tileInfo;
            info.Entrance = this.entrance;
        }

        public TileInfo getInfo()
        {
            return info;
        }

        /// <summary>
        /// square arrives as centre x, y with width Z and height W, and is shifted to its top-left
        /// corner; for example, (100,100,20,10) becomes the box from 90 to 110 in x and 95 to 105
        /// in y, with strict edges.
        /// </summary>
        public void checkStops(Vector4 square)
        {
            square.X -= square.Z / 2;
            square.Y -= square.W / 2;
            Vector2 relPos;
            foreach(Person p in pop)
            {
                // Tile-relative position plus the tile position gives world coordinates that can
                // be compared with the square.
                relPos = p.getPosition();
                relPos.X += position.X;
                relPos.Y += position.Y;
                if (relPos.X > square.X && relPos.Y > square.Y && relPos.X < square.X + square.Z && relPos.Y < square.Y + square.W)
                {
                    // The sound plays only on the change from moving to stopped, not on every call
                    // while inside.
                    if (!p.stopped)
                        Sound.Play("stopsqr");
                    p.stopped = true;
                    p.stop();
                }
                else
                {
                    p.stopped = false;
                    p.start();
                }
            }
        }

        /// <summary>
        /// Flattens the intent groups into one text list and re-bases each key's number so it
        /// points into that flat list, then brands every population member equal to p with the
        /// result.
        /// </summary>
        public void finalBrand(Person p, List<List<string>> intent, List<List<string>> pKey)
        {
            int index = 0;
            int offsetter = 0;
            List<List<string>> personBehave = new List<List<string>>();
            // Keys are copied into new lists so the caller's pKey strings stay unchanged.
            foreach(List<string> li in pKey)
            {
                personBehave.Add(new List<string>());
                foreach (string s in li)
                {
                    personBehave[index].Add(s);
                }
                index++;
            }
            index = 0;
            List<string> txts = new List<string>();
            List<string> allKeys = new List<string>();
            for(int i = 0; i < intent.Count; i++)
            {
                // personBehave needs at least intent.Count groups, and each key's part after '#'
                // must parse as an int.
                for (int k = 0; k < personBehave[i].Count; k++)
                {
                    // offsetter is the number of texts in earlier groups; with group sizes 3 and
                    // 2, a key ending "#1" in the second group becomes "#4".
                    personBehave[i][k]=personBehave[i][k].Split('#')[0]+"#"+(int.Parse(personBehave[i][k].Split('#')[1])+offsetter);
                }
                allKeys.AddRange(personBehave[i]);
                txts.AddRange(intent[i]);
                offsetter += intent[i].Count;
            }
            // index tracks the position in pop, so every member equal to p is branded.
            foreach(Person m in pop)
            {
                if(p.Equals(m))
                {
                    pop[index].brand(txts, allKeys, true);
                }
                index++;
            }
        }


        /// <summary>
        /// Only queues the order; update carries it out on its next run.
        /// </summary>
        public void kill(Person target, Person init, string method, string gender)
        {
            killFlag.Add(target);
            killInits.Add(init);
            killMethods.Add(method);
            killGenders.Add(gender);
        }

        public void addFreshPerson(Person p)
        {
            pop.Add(p);
        }

        /// <summary>
        /// Converts the person's position from the old tile's frame to this one: if the rows
        /// differ, y is re-based; if the columns differ, x is re-based and overrides the row case.
        /// </summary>
        public void addPerson(Person p, Vector2 oldPosition)
        {
            Vector2 newPosition = new Vector2(0, 0);
            if (position.Y != oldPosition.Y)
            {
                // Example: leaving a tile at y 0 for one at y 200 with y 205 gives 0 + 205 - 200 =
                // 5.
                newPosition = new Vector2(p.getPosition().X, oldPosition.Y + p.getPosition().Y - position.Y);
            }
            if (position.X != oldPosition.X)
            {
                newPosition = new Vector2(oldPosition.X + p.getPosition().X - position.X, p.getPosition().Y);
            }
            p.setPosition(newPosition);
            p.setTile(info);
            pop.Add(p);
            // Resets the transfer request on the person just appended, which is p.
            pop.ElementAt(pop.Count - 1).clearTransfer();
            // Lights the crosswalk on the side the person came from, choosing between the two
            // corners by whether they walk the x = 0 or y = 0 edge.
            if(oldPosition.X == position.X)
            {
                if(oldPosition.Y > position.Y)
                {
                    if (p.getPosition().X == 0)
                    {
                        //left
                        crosswalkOn[5] = true;
                    }
                    else
                    {
                        //right
                        crosswalkOn[6] = true;
                    }
                }
                if (oldPosition.Y < position.Y)
                {
                    if (p.getPosition().X == 0)
                    {
                        crosswalkOn[1] = true;
                    }
                    else
                    {
                        //right
                        crosswalkOn[2] = true;
                    }
                }
            }
            if(oldPosition.Y == position.Y)
            {
                if(oldPosition.X > position.X)//right
                {
                    if(p.getPosition().Y == 0)
                    {
                        crosswalkOn[3] = true;
                    }
                    else
                    {
                        crosswalkOn[7] = true;
                    }
                }
                if(oldPosition.X < position.X)//left
                {
                    if(p.getPosition().Y == 0)
                    {
                        crosswalkOn[0] = true;
                    }
                    else
                    {
                        crosswalkOn[4] = true;
                    }
                }
            }
        }

        public Vector2 getPosition()
        {
            return position;
        }

        public Person getPerson(int index)
        {
            return pop.ElementAt(index);
        }

        /// <summary>
        /// RemoveAt(0) throws on an empty queue, so call this only after checkTransfer returns
        /// true.
        /// </summary>
        public void clearTransfer() //clears first of queue
        {
            transferList.RemoveAt(0);
            if(transferList.Count == 0)
            {
                transferFlag = false;
            }
        }

        /// <summary>
        /// Drops a dead person from the front before answering, one per call.
        /// </summary>
        public bool checkTransfer()
        {
            if (transferFlag)
            {
                if (!getTransfer().alive)
                    clearTransfer();
            }
            return transferFlag;
        } //if someone wants to transfer

        public Person getTransfer()
        {
            Person returnPerson = transferList.ElementAt(0); //gets first of queue
            return returnPerson;
        }

        /// <summary>
        /// Fills an apartments tile with six people on its first update, using seeds from the
        /// tile's random.
        /// </summary>
        public void update(GameTime gameTime)
        {
            if(populated == false && type == "apartments")
            {
                pop.Add(new Person(new Vector2(10, 0), info, random.Next(1,1000000)));
                pop.Add(new Person(new Vector2(0, 100), info, random.Next(1, 1000000)));
                pop.Add(new Person(new Vector2(195, 50), info, random.Next(1, 1000000)));
                pop.Add(new Person(new Vector2(100, 195), info, random.Next(1, 1000000)));
                pop.Add(new Person(new Vector2(50, 195), info, random.Next(1, 1000000)));
                pop.Add(new Person(new Vector2(50, 195), info, random.Next(1, 1000000)));
                populated = true;
            }
            // A method starting with '%' means a distraction whose text follows the '%'; any other
            // method kills.
            if(killFlag.Count > 0)
            {
                int i = 0;
                foreach(Person p in killFlag)
                {
                    // Null targets still advance i so that i stays aligned with the parallel
                    // lists.
                    if (p == null)
                    {
                        i++;
                        continue;
                    }
                    if(killMethods[i].StartsWith("%"))
                    {
                        p.distract(killMethods[i].Split('%')[1], killInits[i]);
                    }
                    else
                    {
                        p.die(killMethods[i], false, killGenders[i]);
                    }
                    i++;
                }
                // The four lists are replaced together so a queued order runs once.
                killFlag = new List<Person>();
                killInits = new List<Person>();
                killMethods = new List<string>();
                killGenders = new List<string>();
            }
            // Anyone whose checkTransfer is not -1 joins the queue.
            foreach (Person p in pop)
            {

                p.move(gameTime);
                if (p.checkTransfer() != -1)
                {
                    transferList.Add(p);
                    transferFlag = true;
                }
            }
            // Everyone still queued is removed from pop; List.Remove ignores people who are
            // already gone.
            foreach (Person p in transferList)
            {
                pop.Remove(p);
            }
        }

        /// <summary>
        /// Each name maps to a sprite index from 0 to 14; unmatched types get 0, the same as
        /// apartments.
        /// </summary>
        private int getBuildingIndex()
        {
            int searchIndex = 0;
            if (type == "apartments")
            {
                searchIndex = 0;
            }
            if (type == "bar")
            {
                searchIndex = 1;
            }
            if (type == "grocery store")
            {
                searchIndex = 2;
            }
            if (type == "liquor store")
            {
                searchIndex = 3;
            }
            if (type == "movie theater")
            {
                searchIndex = 4;
            }
            if (type == "shopping mall")
            {
                searchIndex = 5;
            }
            if (type == "offices")
            {
                searchIndex = 6;
            }
            if (type == "gun store")
            {
                searchIndex = 7;
            }
            if (type == "asylum")
            {
                searchIndex = 8;
            }
            if (type == "sports store")
            {
                searchIndex = 9;
            }
            if (type == "research lab")
            {
                searchIndex = 10;
            }
            if (type == "restaurant")
            {
                searchIndex = 11;
            }
            if (type == "office store")
            {
                searchIndex = 12;
            }
            if (type == "shipping depot")
            {
                searchIndex = 13;
            }
            if (type == "cell station")
            {
                searchIndex = 14;
            }
            return searchIndex;
        }

        /// <summary>
        /// Four 400-pixel cells per sheet: index 3 gives x 1200, and index 14 gives x 800.
        /// </summary>
        private Rectangle getBuildingRect()
        {
            int searchIndex = getBuildingIndex();
            return new Rectangle((searchIndex % 4) * 400, 0, 400, 400);
        }

        /// <summary>
        /// Picks the nearest person in line of sight within 500 units, or null if there is none; a
        /// tie keeps the earlier person, because the comparison is strict.
        /// </summary>
        public void checkPasserbys(Person p1)
        {
            p1.passerby = null;
            float distChecker = 500;
            float curDist;
            foreach(Person p2 in pop)
            {
                if(p1.lineOfSight(p2) == true && p1 != p2)
                {
                    curDist = (float)DrawingField.calcDistance(p1.getPosition(), p2.getPosition());
                    if (curDist < distChecker)
                    {
                        p1.passerby = p2;
                        distChecker = curDist;
                    }
                }
            }
        }

        /// <summary>
        /// The point on the tile edge where the entrance path starts, centred at 97.5; code 0 gives
        /// (0,0).
        /// </summary>
        public Vector2 getEntrancePt()
        {
            Vector2 send = new Vector2(0, 0);
            if (info.Entrance == 1)
            {
                send = new Vector2(0, 97.5f);
            }
            if (info.Entrance == 2)
            {
                send = new Vector2(97.5f, 0);
            }
            if (info.Entrance == 3)
            {
                send = new Vector2(195, 97.5f);
            }
            if (info.Entrance == 4)
            {
                send = new Vector2(97.5f, 195);
            }
            return send;
        }


        /// <summary>
        /// The inner end of the entrance path at the building's edge, 50 or 150; code 0 gives
        /// (0,0).
        /// </summary>
        public Vector2 getEntranceEnd()
        {
            Vector2 send = new Vector2(0, 0);
            if (info.Entrance == 1)
            {
                send = new Vector2(50, 97.5f);
            }
            if (info.Entrance == 2)
            {
                send = new Vector2(97.5f, 50);
            }
            if (info.Entrance == 3)
            {
                send = new Vector2(150, 97.5f);
            }
            if (info.Entrance == 4)
            {
                send = new Vector2(97.5f, 150);
            }
            return send;
        }

        /// <summary>
        /// Draws outdoor people, collects their visible message boxes placed relative to this tile,
        /// draws their offscreen arrows, then removes people whose gcTimer passed 4000.
        /// </summary>
        public List<MsgBox> DrawPop(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList, float scale, Vector2 camera, Vector2 screen, DrawingField field)
        {
            List<MsgBox> boxes = new List<MsgBox>();
            Vector2 adjustedPosition = new Vector2(position.X - camera.X, position.Y - camera.Y);
            List<Person> toBeDrawn = new List<Person>();
            foreach (Person p in pop)
            {
                p.checkCamera(adjustedPosition,scale);
                if(p.indoors == false)
                {
                    Vector2 p1Pos = p.getPosition();
                    p1Pos.X -= 2.5f;
                    p1Pos.Y -= 2.5f;
                    int theSpriteNum = p.myColor;
                    // A highlighted person uses sprite frame 6 tinted by overlayHighlight in place
                    // of their own frame.
                    if (p.overlayHighlight != Color.White)
                        theSpriteNum = 6;
                    if(p.indoors == false)
                    spriteBatch.Draw(tex.getTex("person"), new Vector2((adjustedPosition.X + p1Pos.X) * scale, (adjustedPosition.Y + p1Pos.Y) * scale), new Rectangle(theSpriteNum * 200, 0, 200, 200),p.overlayHighlight, 0f, new Vector2(0f, 0f), new Vector2(scale / 20, scale / 20), SpriteEffects.None, 0f);
                    // People with a nonzero colour are drawn a second time after the loop,
                    // untinted, so they sit above everyone drawn in the first pass.
                    if(p.myColor!=0)
                    toBeDrawn.Add(p);

                    if(p.isBoxVisible()||p.drawPermaBox)
                    {
                        MsgBox box = p.getBox();
                        box.setTilePosition(adjustedPosition);
                        boxes.Add(box);
                    }
                    if(p.isSpecialBoxVisible())
                    {
                        MsgBox box = p.getSpcBox();
                        box.setTilePosition(adjustedPosition);
                        boxes.Add(box);
                    }
                    // The arrow angle comes from the title-safe edge it sits on: left Pi, top
                    // Pi/2, right 0, bottom 3Pi/2, with corners moved to the diagonal between two
                    // edges.
                    if(p.drawOffscreenArrow&&!p.visibleInCamera&&p.alive)
                    {
                        float scrOffset = 0;
                        Vector2 arrowPos = p.getOffscreenArrow(camera,scale);
                        float rotConstant = 0f;
                        if (arrowPos.X == 20 + Game1.titleSafeArea.X + scrOffset)
                            rotConstant = MathHelper.Pi;
                        if (arrowPos.Y == 20 + Game1.titleSafeArea.Y + scrOffset)
                            rotConstant = MathHelper.PiOver2;
                        if (arrowPos.X == Game1.titleSafeArea.Right - 20 - scrOffset)
                            rotConstant = 0;
                        if (arrowPos.Y == Game1.titleSafeArea.Bottom- 20 - scrOffset)
                            rotConstant =  MathHelper.PiOver2 +MathHelper.Pi;
                        if (rotConstant == MathHelper.PiOver2 && arrowPos.X == 20 + Game1.titleSafeArea.X + scrOffset)
                            rotConstant = MathHelper.PiOver4 + MathHelper.PiOver2;
                        if (rotConstant == 0 && arrowPos.Y == 20 + Game1.titleSafeArea.Y + scrOffset)
                            rotConstant = MathHelper.PiOver4;
                        if (rotConstant == MathHelper.PiOver2 + MathHelper.Pi && arrowPos.X == Game1.titleSafeArea.Right - 20 - scrOffset)
                            rotConstant = MathHelper.PiOver4+MathHelper.PiOver2+MathHelper.Pi;
                        if (rotConstant == MathHelper.PiOver2 + MathHelper.Pi && arrowPos.X == Game1.titleSafeArea.X +20+ scrOffset)
                            rotConstant = MathHelper.PiOver4 + MathHelper.Pi;
                        // The angle is negated before drawing.
                        rotConstant = -rotConstant;
                        spriteBatch.Draw(tex.getTex("missionarrow"), arrowPos, new Rectangle(100*p.myColor, 0, 100, 100), Color.White, rotConstant, new Vector2(50, 50), new Vector2(.4f, .4f), SpriteEffects.None, 0f);
                    }
                }
            }
            foreach(Person p in toBeDrawn)
            {
                Vector2 p1Pos = p.getPosition();
                p1Pos.X -= 2.5f;
                p1Pos.Y -= 2.5f;
                if (p.indoors == false)
                spriteBatch.Draw(tex.getTex("person"), new Vector2((adjustedPosition.X + p1Pos.X) * scale, (adjustedPosition.Y + p1Pos.Y) * scale), new Rectangle(p.myColor * 200, 0, 200, 200), Color.White, 0f, new Vector2(0f, 0f), new Vector2(scale / 20, scale / 20), SpriteEffects.None, 0f);
            }
            // Each removed person's home is passed to field.rePopulate before removal.
            for(int i = 0; i < pop.Count; i++)
            {
                if(i<pop.Count)
                if(pop[i].gcTimer>4000)
                {
                        field.rePopulate(pop[i].getHome());
                        pop.RemoveAt(i);
                }
            }
            return boxes;
        }

        /// <summary>
        /// Sheet number is index / 4 + 1: index 3 uses sheet 1, and index 4 uses sheet 2.
        /// </summary>
        private int buildingSpriteNum()
        {
            return (getBuildingIndex() / 4)+1;
        }

        /// <summary>
        /// True when the tile's 200-unit square, in screen pixels, overlaps the screen rectangle.
        /// </summary>
        public bool checkCamera(Vector2 adjustedPosition, float scale)
        {
            Rectangle tileRect = new Rectangle((int)(adjustedPosition.X*scale), (int)(adjustedPosition.Y*scale), (int)(200*scale), (int)(200*scale));
            Rectangle cameraRect = new Rectangle(0,0, Game1.screenWidth, Game1.screenHeight);
            if (tileRect.Intersects(cameraRect))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Layers: black 200 square, white 190 square inset by 5 (leaving a 5-unit border), the
        /// optional ring, then the 400-pixel building cell at scale/4 (100 units at offset 50),
        /// entrance and crosswalks.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList, float scale, Vector2 camera, Vector2 screen)
        {
            List<MsgBox> boxes = new List<MsgBox>();
            Vector2 adjustedPosition = new Vector2(position.X - camera.X, position.Y - camera.Y);
            if (checkCamera(adjustedPosition, scale) == false)
                return;
            //Draws border
            spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(adjustedPosition.X * scale, adjustedPosition.Y * scale), new Rectangle(0, 0, 200, 200), Color.Black, 0f, new Vector2(0f, 0f), new Vector2(scale, scale), SpriteEffects.None, 0f);
            //Draws inner white
            spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2((adjustedPosition.X + 5) * scale, (adjustedPosition.Y + 5) * scale), new Rectangle(0, 0, 190, 190), Color.White, 0f, new Vector2(0f, 0f), new Vector2(scale, scale), SpriteEffects.None, 0f);
            if (showRing)
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2((adjustedPosition.X + 45) * scale, (adjustedPosition.Y + 45) * scale), new Rectangle(0, 0, 110, 110),ringColor, 0f, new Vector2(0f, 0f), new Vector2(scale, scale), SpriteEffects.None, 0f);
            //Draws building image
            spriteBatch.Draw(tex.getTex("buildings" + buildingSpriteNum()), new Vector2((adjustedPosition.X + 50) * scale, (adjustedPosition.Y + 50) * scale), getBuildingRect(), Color.White, 0f, new Vector2(0f, 0f), new Vector2(scale / 4, scale / 4), SpriteEffects.None, 0f);
            if (entrance > 0)
            {
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2((adjustedPosition.X + entranceRect.X) * scale, (adjustedPosition.Y + entranceRect.Y) * scale), new Rectangle(0, 0, (int)entranceRect.Z, (int)entranceRect.W), Color.Black, 0f, new Vector2(0f, 0f), new Vector2(scale, scale), SpriteEffects.None, 0f);
            }
            // A crosswalk counts as occupied when a person's position, or that position moved 5
            // units in x or y, lies inside it.
            for (int i = 0; i < crosswalk.Length; i++)
            {
                bool thisctns = false;
                Vector2 pos;
                foreach(Person p in pop)
                {
                    pos = p.getPosition();
                    if(pos.X+5>=crosswalk[i].X&&pos.X+5<=crosswalk[i].X+crosswalk[i].Z&&pos.Y>=crosswalk[i].Y&&pos.Y<=crosswalk[i].Y+crosswalk[i].W)
                    {
                        thisctns = true;
                    }
                    if (pos.X >= crosswalk[i].X && pos.X <= crosswalk[i].X + crosswalk[i].Z && pos.Y + 5 >= crosswalk[i].Y && pos.Y + 5 <= crosswalk[i].Y + crosswalk[i].W)
                    {
                        thisctns = true;
                    }
                }
                // The flag is cleared before the draw check, so an empty crosswalk is already
                // hidden in this frame.
                if (thisctns == false && crosswalkOn[i] == true)
                {
                    crosswalkOn[i] = false;
                }
                if (crosswalkOn[i] == true)
                {
                    spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2((adjustedPosition.X + crosswalk[i].X) * scale, (adjustedPosition.Y + crosswalk[i].Y) * scale), new Rectangle(0, 0, (int)crosswalk[i].Z, (int)crosswalk[i].W), Color.Black, 0f, new Vector2(0f, 0f), new Vector2(scale, scale), SpriteEffects.None, 0f);
                }
            }
        }

        /// <summary>
        /// Places the new person at the end of the entrance path from info, seeded by the tile's
        /// random.
        /// </summary>
        internal void createPerson()
        {
            pop.Add(new Person(Person.getEntranceEnd(info), info, random.Next(1, 1000000)));
        }
    }
}
