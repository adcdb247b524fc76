/*
 * Holds the city grid of tiles, the player character, prohibited zones, the alert queue, the brand
 * menu and the phone, and turns controller input into camera moves, menu actions and branding.
 * Setup order matters: tiles are added with addTile, each is then given its TileInfo with
 * addTileInfo, and only then can setBounds run, because it looks tiles up by row and column. Each
 * frame update runs the menus, stops early while paused, and otherwise moves the character, the
 * camera, the tiles, person transfers and needs. drawStack then draws the world, picks the person
 * nearest the character into `selected`, and aButton and yButton act on that person.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hypno
{
    //This is the main class for what the player actually sees, controls and the physical manifestation of the tile class
    //It collects the individual projects and draws them in the correct places, it also assists in the communication between the players camera and the game objects 
    //This class is however just what it says, for drawing, camera movement and nothing else
    public class DrawingField
    {
        /// <summary>
        /// Zoom used whenever the camera recentres on the character. Overview mode eases to half of
        /// it, so 2 becomes 1.
        /// </summary>
        public float baseScale = 2f;

        /// <summary>
        /// Current zoom. Screen pixels are (world position - camera) * scale, and adjustCamera
        /// eases this toward scaleDestination.
        /// </summary>
        public float scale;

        /// <summary>
        /// Multiplies the elapsed milliseconds in adjustCamera, so a 16 ms frame moves the camera
        /// 24 world units on each axis.
        /// </summary>
        public float cameraSpeed = 1.5f;

        /// <summary>
        /// Makes fillNearests run only once, on the first unpaused update, which is after all tiles
        /// and infos have been added.
        /// </summary>
        private bool filledNears = false;

        public float scaleDestination;

        /// <summary>
        /// World coordinate of the screen's top-left corner.
        /// </summary>
        public Vector2 camera;

        /// <summary>
        /// X and Y are the lowest corner the camera may pan to. Z and W are the width and height of
        /// the allowed area, set by addTileInfo.
        /// </summary>
        private Vector4 cameraLimits;

        public Vector2 cameraDestination;

        /// <summary>
        /// Screen size in pixels. Dividing by scale gives the visible size in world units.
        /// </summary>
        private Vector2 screen;

        private Random random;

        public Player character;

        /// <summary>
        /// Tiles in insertion order. An index into this list is what addTileInfo, rePopulate and
        /// person transfers use.
        /// </summary>
        public List<Tile> grid = new List<Tile>();

        /// <summary>
        /// 0 follows the character or cameraTarget. 1 is easing back and becomes 0 once the camera
        /// arrives. 2 is the free overview panned with the right stick. 3 is location picking
        /// panned with the left stick.
        /// </summary>
        public int cameraMode;

        /// <summary>
        /// Replaced with a new BrandMenu whenever it is opened, and with a placeholder named "null"
        /// whenever it is closed, so it is never null.
        /// </summary>
        public BrandMenu brand;

        public Cellphone phone;

        /// <summary>
        /// Person whose message box is nearest the character and within 50 units. It is recomputed
        /// on every drawStack and is null when there is no such person.
        /// </summary>
        private Person selected;

        public TexList tex = new TexList();

        public Dictionary<string, SpriteFont> fontList = new Dictionary<string, SpriteFont>();

        /// <summary>
        /// Copied to Game1.isPaused on each update. While it is true, update runs the menus only.
        /// </summary>
        public bool paused;
        
        /// <summary>
        /// Rebuilt on every drawStack from the boxes the tiles return.
        /// </summary>
        private List<MsgBox> msgList = new List<MsgBox>();

        /// <summary>
        /// Alerts wait here and are shown one at a time by checkAlertBox.
        /// </summary>
        private Queue<MsgBox> alertQ = new Queue<MsgBox>();

        /// <summary>
        /// The alert being shown. The next one is dequeued once this one stops being visible.
        /// </summary>
        private MsgBox alertBox;

        /// <summary>
        /// While true, most input handlers return at once, and the A button skips the cinematic.
        /// </summary>
        public bool playingCinematic;

        /// <summary>
        /// World rectangles where people can't be selected and their own boxes are hidden. Each one
        /// is outlined in red and gives the character a padded collider.
        /// </summary>
        public List<Rectangle> prohibZones = new List<Rectangle>();

        /// <summary>
        /// When set, camera mode 0 follows this person instead of the character.
        /// </summary>
        private Person cameraTarget;

        /// <summary>
        /// Holds "location" while camera mode 3 was entered from the brand menu.
        /// </summary>
        private string selecting;

        /// <summary>
        /// Nearest street point relative to selectedTile's position. It is recomputed on each frame
        /// drawn in mode 3.
        /// </summary>
        private Vector2 selectedPt;

        private Tile selectedTile;

        public int playMovie = 0;

        /// <summary>
        /// 0 means no overlay, 1 highlights weapons and 2 highlights intentions. Overlays are only
        /// applied in camera mode 2.
        /// </summary>
        public int overlayMode = 0;
        
        //Constructor
        public DrawingField(float initialScale, Vector2 screenSize)
        {
            this.scale = initialScale;

            this.scaleDestination = scale;

            random = new Random();

            camera = new Vector2(0, 0);

            screen = screenSize;

            // Z and W are overwritten by each addTileInfo call.
            cameraLimits = new Vector4(-200, -200, 200, 200);

            cameraDestination = new Vector2(0, 0);

            character = new Player(new Vector2(559f, 840f));

            cameraMode = 0;

            // Placeholder menu, so code that reads brand never meets null before a real menu is
            // opened.
            brand = new BrandMenu("null", null, new List<string>());

            phone = new Cellphone();
        }

        //called to place the bounding boxes around the map
        public void setBounds()
        {
            // Builds four walls, each 100 thick, around the map. findTile(Height, 1) is the first
            // tile of the last row and gives the bottom edge, and findTile(1, Width) is the last
            // tile of the first row and gives the right edge. This needs every tile to have its
            // info already, since findTile reads Row and Column from each info. The left wall
            // spans x -200 to -100 and runs from -200 to 1000 past the bottom row.
            character.addCollider(new Rectangle(-200, -200, 100, (int)(findTile(grid[0].getInfo().Height, 1).getPosition().Y + 1000)));

            character.addCollider(new Rectangle(-200, -200, (int)(findTile(1, grid[0].getInfo().Width).getPosition().X + 1000), 100));

            // The bottom wall sits 300 below the last row's position, and the right wall sits 300
            // right of the last column's position.
            character.addCollider(new Rectangle(-200, (int)(findTile(grid[0].getInfo().Height, 1).getPosition().Y + 300), (int)(findTile(1, grid[0].getInfo().Width).getPosition().X + 1000), 100));

            character.addCollider(new Rectangle((int)(findTile(1, grid[0].getInfo().Width).getPosition().X + 300), -200, 100, (int)(findTile(grid[0].getInfo().Height, 1).getPosition().Y + 1000)));

        }

        //adds a tile to the game
        public void addTile(Vector2 position, string name, int entrance)
        {
            // Each tile gets its own random number from 1 to 9,999,999.
            grid.Add(new Tile(position, name, entrance, random.Next(1, 10000000)));
            // Blocks a 111 by 111 square that starts 43 units in from the tile's corner, so the
            // character walks only around it.
            character.addCollider(new Rectangle((int)position.X + 50 - 7, (int)position.Y + 50 - 7, 111, 111));
        }

        //links up a TileInfo to an already placed tile
        public void addTileInfo(int index, TileInfo info)
        {
            // Copies the tile's position and type into the info before it goes to both the tile
            // and the character.
            info.Position = grid.ElementAt(index).getPosition();
            info.Building = grid[index].getTileType();
            grid.ElementAt(index).addInfo(info);
            character.addInfo(info);
            // Every call overwrites the limits, so the last info added sets them. For example,
            // Width 5 gives Z = 5 * 220 + 440 = 1540.
            cameraLimits.Z = (info.Width * 220) + 440;
            cameraLimits.W = (info.Height * 220) + 440;
        }

        //add a texture to the texture repertoire, id given so drawtriangle can specify which tex to use
        public void addTex(Texture2D texture, string id)
        {
            tex.addTex(texture, id);
        }

        /// <summary>
        /// Empties the textures and fonts. Drawing needs them added again afterwards.
        /// </summary>
        public void clearMemory()
        {
            tex.Clear();
            fontList.Clear();
        }

        //Find a tile with the specified row and column
        public Tile findTile(int row, int col)
        {
            // Callers pass one-based row and column, but the info stores zero-based values, so
            // findTile(1, 1) matches Row 0 and Column 0. It returns the first match, or null when
            // there is none.
            col--;
            row--;
            foreach (Tile t in grid)
            {
                if (t.getInfo().Row == row && t.getInfo().Column == col) return t;
            }
            return null;
        }

        //adds a font
        public void addFont(SpriteFont font, string id)
        {
            // Dictionary.Add throws if the id is already present.
            fontList.Add(id, font);
        }

        //Draws the object visible to the player, this is done using a stack so that overlapping objects can be sorted properly, the most important thing to note here is the Renders driving forwards and backwards due to the nature of the isometric projection
        public void drawStack(SpriteBatch spriteBatch, GameTime gameTime) 
        {
            // A single batch covers the whole frame and ends at the end of this method.
            // Non-premultiplied blending lets the 0.3 alpha boxes fade as set.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            msgList.Clear();
            // All tile ground is drawn first, so that people, boxes, the character and the HUD are
            // drawn over it.
            foreach (Tile t in grid)
            {
                t.Draw(spriteBatch, tex, fontList, scale, camera, screen);
            }
            foreach (Tile t in grid)
            {
                // DrawPop is handed this field and returns its people's message boxes. They are
                // collected here and drawn further down, after the character.
                msgList.AddRange(t.DrawPop(spriteBatch, tex, fontList, scale, camera, screen, this));
            }


            List<MsgBox> removals = new List<MsgBox>();
            // Boxes of people with drawPermaBox keep their own colour and ignore alpha, and they
            // skip the zone check. A person's own box is dropped if the person stands inside a
            // prohibited zone. Removal waits until after the loop because the list can't change
            // inside foreach.
            foreach (MsgBox m in msgList)
            {
                Person myP = m.getP();
                if (myP.drawPermaBox)
                {
                    m.boxColor = Person.getColor(myP.myColor);
                    m.ignoreAlpha = true;
                    continue;
                }
                if (m == myP.getBox() && checkProhibs(new Vector2(myP.getTileInfo().Position.X + myP.getPosition().X, myP.getTileInfo().Position.Y + myP.getPosition().Y)))
                {
                    removals.Add(m);
                }
            }

            foreach(MsgBox m in removals)
            {
                msgList.Remove(m);
            }

            removals.Clear();
            

            // The character is drawn after the tiles but before the boxes, so the boxes overlay
            // it.
            character.Draw(spriteBatch, tex, fontList, scale, camera);

            // Each zone is outlined with four red strips 5 units thick, cut from baseTexture at
            // world size and scaled by scale. The right and bottom strips are 5 longer so the
            // corner closes.
            foreach(Rectangle r in prohibZones)
            {
                Vector2 pos = new Vector2(r.X - camera.X, r.Y - camera.Y);

                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(pos.X * scale, pos.Y * scale), new Rectangle(0, 0, 5, r.Height), Color.Red, 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0f);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(pos.X * scale, pos.Y * scale), new Rectangle(0, 0, r.Width, 5), Color.Red, 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0f);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2((pos.X + r.Width) * scale, pos.Y * scale), new Rectangle(0, 0, 5, r.Height + 5), Color.Red, 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0f);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(pos.X * scale, (pos.Y + r.Height) * scale), new Rectangle(0, 0, r.Width + 5, 5), Color.Red, 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0f);
            
            }

            // The first box is the starting candidate even if it is not selectable. A later box
            // replaces it only when it is strictly closer, selectable and outside every zone.
            if (msgList.Count > 0) 
            {
                float dist = msgList[0].distance(character.getPosition(), camera);
                MsgBox closest = msgList[0];

                foreach (MsgBox m in msgList)
                {
                    float d = m.distance(character.getPosition(), camera);
                    if (d < dist && m.selectable)
                    {
                        Vector2 trial = new Vector2(m.getP().getPosition().X + m.getP().getTileInfo().Position.X, m.getP().getPosition().Y + m.getP().getTileInfo().Position.Y);
                        if (!checkProhibs(trial))
                        {
                            dist = d;
                            closest = m;
                        }
                    }
                }
                Vector2 check = new Vector2(closest.getP().getPosition().X + closest.getP().getTileInfo().Position.X, closest.getP().getPosition().Y + closest.getP().getTileInfo().Position.Y);


                // If the chosen person is in a zone, can't be branded, or the camera is not
                // following, an empty box at the origin takes its place, so no real box gets
                // highlighted.
                if (checkProhibs(check) || closest.getP().unBrandable || cameraMode != 0)
                {
                    closest = new MsgBox(new Vector2(0, 0), 100, null, false, false);
                }


                // Every other box is dimmed to 0.3. A green box goes back to black and loses its
                // "#@ripbrand" line, so at most one box carries that line.
                foreach (MsgBox m in msgList)
                {
                    if (m != closest)
                    {
                        if (m.boxColor == Color.Green)
                        {
                            m.boxColor = Color.Black;
                            m.removeLine("#@ripbrand");
                        }
                        m.alpha = .3f;
                        m.Draw(m.getTilePosition(), spriteBatch, tex, fontList, scale, camera);
                    }
                }

                // Within 50 units the person becomes selected. A black box turns green at full
                // opacity, and the "#@ripbrand" line is appended at its end. The colour check
                // keeps the line from being added again on each frame.
                if (closest.distance(character.getPosition(), camera) < 50)
                {
                    selected = closest.getP();
                    if (closest.boxColor == Color.Black)
                    {
                        closest.boxColor = Color.Green;
                        closest.alpha = 1f;
                        closest.insertLine("#@ripbrand", 17, closest.getCount(), true);
                    }
                }
                else
                {
                    selected = null;
                    closest.alpha = .3f;
                    if (closest.boxColor == Color.Green)
                    {
                        closest.boxColor = Color.Black;
                        closest.removeLine("#@ripbrand");
                    }
                }
                closest.Draw(closest.getTilePosition(), spriteBatch, tex, fontList, scale, camera);
            }
            else selected = null;

            // The mission, dialog and tutorial boxes are drawn with a zero offset after the world,
            // so they sit above it.
            MissionControl.missionBox.Draw(new Vector2(0, 0), spriteBatch, tex, fontList, scale, camera);

            MissionControl.dialogBox.Draw(new Vector2(0, 0), spriteBatch, tex, fontList, scale, camera);
            MissionControl.dialogPortrait.Draw(new Vector2(0, 0), spriteBatch, tex, fontList, scale, camera);
            MissionControl.dialogName.Draw(new Vector2(0, 0), spriteBatch, tex, fontList, scale, camera);
            MissionControl.dialogAffirm.Draw(new Vector2(0, 0), spriteBatch, tex, fontList, scale, camera);

            foreach (MsgBox tut in Tutorials.tuts.Values)
            {
                tut.Draw(new Vector2(0, 0), spriteBatch, tex, fontList, scale, camera);
            }

            if (alertBox != null) 
            {
                alertBox.Draw(new Vector2(0, 0), spriteBatch, tex, fontList, scale, camera);
            }

            phone.Draw(spriteBatch, tex, fontList, scale, camera);

            brand.Draw(spriteBatch, tex, fontList, scale, camera);

            //if location selection, draw mark
            if (cameraMode == 3)
            {
                // World point at the screen centre. At scale 2 on a 1280 by 720 screen this is the
                // camera plus (320, 180).
                Vector2 centCam = new Vector2(camera.X + (Game1.screenWidth/scale )/ 2f, camera.Y + (Game1.screenHeight/scale )/ 2f);

                Tile closestTile = findClosestTile(centCam);

                if (closestTile != null) {

                    Vector2 closestTilePos = findClosestTile(centCam).getPosition();

                    Vector2 nearestStreetPt = findClosestStreet(centCam, findClosestTile(centCam));

                    // Stored for aButton, which passes them to the brand menu when the location is
                    // confirmed.
                    selectedTile = closestTile;

                    selectedPt = nearestStreetPt;

                    // The street point is relative to the tile, so adding the tile position and
                    // subtracting the camera gives a camera-relative point. Multiplying by scale
                    // then gives screen pixels, and the marker is shifted 5 pixels up and to the
                    // left.
                    nearestStreetPt = new Vector2(nearestStreetPt.X + closestTilePos.X - camera.X, nearestStreetPt.Y + closestTilePos.Y - camera.Y);

                    spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(nearestStreetPt.X * scale - 5f, nearestStreetPt.Y * scale - 5f), new Rectangle(0, 0, 10, 10), Color.Red, 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0f);

                }
            }

            // A hint strip of 537 by 72 pixels goes at the bottom-left of the title-safe area,
            // unscaled. It appears only in overview mode when anguish is at least 3 or rage is at
            // least 4, the same thresholds aButton uses to cycle overlays.
            if (cameraMode == 2 && (Player.anguish >= 3 || Player.rage >= 4))
            {
                if (overlayMode == 0)
                {
                    spriteBatch.Draw(tex.getTex("no-overlay"), new Vector2(Game1.titleSafeArea.X, Game1.titleSafeArea.Bottom - 72), new Rectangle(0, 0, 537, 72), Color.White, 0, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0f);
                }
                if (overlayMode == 1)
                {
                    spriteBatch.Draw(tex.getTex("findweapons-overlay"), new Vector2(Game1.titleSafeArea.X, Game1.titleSafeArea.Bottom - 72), new Rectangle(0, 0, 537, 72), Color.White, 0, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0f);
                }
                if (overlayMode == 2)
                {
                    spriteBatch.Draw(tex.getTex("newintentions-overlay"), new Vector2(Game1.titleSafeArea.X, Game1.titleSafeArea.Bottom - 72), new Rectangle(0, 0, 537, 72), Color.White, 0, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0f);
                }
            }

            // The start menu is drawn last, so it covers everything else.
            if (StartMenu.Visible)
            {
                StartMenu.Draw(spriteBatch, tex, fontList);
            }
            spriteBatch.End();
        }

        public bool checkProhibs(Vector2 pt)
        {
            // The inequalities are strict, so a point on a zone's border counts as outside. The
            // result is true if any zone holds the point, and false when there are no zones.
            bool toRet = false;
            foreach(Rectangle r in prohibZones)
            {
                if (pt.X > r.X && pt.Y > r.Y && pt.X < r.X + r.Width && pt.Y < r.Y + r.Height)
                {
                    toRet = true;
                }
            }
            return toRet;
        }

        public bool checkProhibs(Person p)
        {
            // A person's world position is its tile's position plus its own position on the tile,
            // the same sum drawStack uses.
            Vector2 pt = new Vector2(p.getTileInfo().Position.X + p.getPosition().X, p.getTileInfo().Position.Y + p.getPosition().Y);
            return checkProhibs(pt);
        }

        public void setCameraTarget(Person p) 
        {
            // Passing null hands the camera back to the character.
            if (cameraTarget != p) cameraTarget = p;
        }

        //This moves the camera around so that the player can see more of the map, this means all drawn objects must be offset by the screen positon however this is relatively easy using the drawstackable class
        private void adjustCamera(float amount) 
        {
            // amount is the elapsed milliseconds. Each axis steps amount * cameraSpeed toward the
            // destination and is clamped so it never overshoots. Once clamped, the opposite branch
            // sees equality and does nothing. For example, 16 ms gives 24 units, and a gap of 10
            // units snaps shut.
            float speedModifier = cameraSpeed;
            if (cameraDestination.X * scale > (camera.X * scale)) 
            {
                camera.X += amount * speedModifier;
                if (cameraDestination.X < camera.X) camera.X = cameraDestination.X;
            }
            if (cameraDestination.Y * scale > camera.Y * scale) 
            {
                camera.Y += amount * speedModifier;
                if (cameraDestination.Y < camera.Y) camera.Y = cameraDestination.Y;
            }
            if (cameraDestination.X * scale < (camera.X * scale)) 
            {
                camera.X -= amount * speedModifier;
                if (cameraDestination.X > camera.X) camera.X = cameraDestination.X;
            }
            if (cameraDestination.Y * scale < camera.Y * scale) 
            {
                camera.Y -= amount * speedModifier;
                if (cameraDestination.Y > camera.Y) camera.Y = cameraDestination.Y;
            }
            
            // Zoom changes by 2% of the current scale per call, whatever time has passed, and is
            // clamped at the destination. Going from 2 to 1 takes about 35 calls.
            if (scale < scaleDestination) 
            {
                scale += 0.02f * scale;
                if (scale > scaleDestination) scale = scaleDestination;
            }
            if (scale > scaleDestination) 
            {
                scale -= 0.02f * scale;
                if (scale < scaleDestination) scale = scaleDestination;
            }
        }
        
        //Set the camera state, this code is left over from the previous version which used the camera to view events rather than control characters
        public void setCameraState(int state) {
            // State 2 freezes the camera where it stands and zooms out to half of baseScale. Any
            // other state clears the overlay mode and every person's highlight.
            cameraMode = state;
            if (state == 2)
            {
                cameraDestination.X = camera.X;
                cameraDestination.Y = camera.Y;
                scaleDestination = baseScale / 2;
            }
            else
            {
                overlayMode = 0;
                clearOverlays();
            }
        }

        public void switchCameraState()
        {
            // Camera modes don't change while a cinematic, the brand menu, the phone or the start
            // menu is up.
            if (playingCinematic) return;
            if (brand.Visible) return;
            if (phone.Visible) return;
            if (StartMenu.Visible) return;
            // From follow or easing back, this enters the overview and releases a held stop, so a
            // B press held before doesn't carry over.
            if (cameraMode == 0 || cameraMode == 1)
            {
                setCameraState(2);
                character.stopDown = false;
            }
            else if (cameraMode == 2)
            {
                // Leaving the overview aims the camera at the character at base zoom. Mode 1 lets
                // update ease the camera there and then switch to 0. Mode 3 is not changed here.
                centerCamera(baseScale);
                setCameraState(1);
            }
        }

        /// <summary>
        /// Runs on each update while overlayMode is 1. Each person starts black and turns red if
        /// their inventory holds any of the listed items.
        /// </summary>
        private void overlayWeapons()
        {
            foreach (Tile t in grid)
            {
                foreach (Person p in t.getPop())
                {
                    p.overlayHighlight = Color.Black;
                    if (p.inventory.Contains("Pistol")) p.overlayHighlight = Color.Red;
                    if (p.inventory.Contains("Bat")) p.overlayHighlight = Color.Red;
                    if (p.inventory.Contains("Knife")) p.overlayHighlight = Color.Red;
                    if (p.inventory.Contains("Alcohol")) p.overlayHighlight = Color.Red;
                    if (p.inventory.Contains("Stapler")) p.overlayHighlight = Color.Red;
                    if (p.inventory.Contains("Broom")) p.overlayHighlight = Color.Red;
                    
                }
            }
        }

        private void overlayIntentions()
        {

            
            // intents refers to MissionControl's own list, so writing back stores the stripped
            // text in it. Each entry keeps only what comes before the first '#' and then before
            // the first '$'.
            List<string> intents = MissionControl.intentList;

            for (int i = 0; i < intents.Count; i++)
            {
                intents[i] = intents[i].Split('#')[0];
                intents[i] = intents[i].Split('$')[0];
            }

            foreach (Tile t in grid)
            {
                foreach (Person p in t.getPop())
                {
                    // People not visible in the camera keep whatever highlight they had.
                    if (!p.visibleInCamera) continue;
                    // The default is purple. It becomes black when the first key intention, cut at
                    // '$' and '#', is "confused", "goto Home" or a mission intention, so "goto
                    // Home$3" gives black. A person with no intentions compares as an empty
                    // string.
                    p.overlayHighlight = Color.Purple;

                    string head;
                    if (p.getKeyIntentions().Count > 0) head = p.getKeyIntentions()[0];
                    else head = "";

                    head = head.Split('$')[0];
                    head = head.Split('#')[0];
                    if (head == "confused") p.overlayHighlight = Color.Black;
                    if (head == "goto Home") p.overlayHighlight = Color.Black;
                    if (intents.Contains(head)) p.overlayHighlight = Color.Black;
                }
            }
        }

        /// <summary>
        /// Sets every person's highlight back to white once overlays are turned off.
        /// </summary>
        private void clearOverlays()
        {
            foreach (Tile t in grid)
            {
                foreach (Person p in t.getPop())
                {
                    p.overlayHighlight = Color.White;
                }
            }
        }

        public int getCameraState()
        {
            return cameraMode;
        }

        //Update the character and each tile, the tile can observe the position of the player and adjust it's people accordingly
        public void update(GameTime gameTime)
        {
            // Rumble and the menus update before the pause check, so they keep responding while
            // the game is paused.
            Rumble.checkRumble(gameTime);

            Game1.isPaused = paused;

            if (StartMenu.Visible) StartMenu.Update(gameTime);
            if (StartMenu.doUnpause) {
                paused = false;
                StartMenu.doUnpause = false;
            }
            brand.update(gameTime);
            // When the brand menu asks for cleanup, it is replaced and the game unpauses.
            if (brand.qCleanUp) killBrandMenu();

            phone.update(gameTime);
            // When the phone's mode reads "quit", toggle closes the phone and returns the new
            // pause state, and the mode is reset to "contacts" for the next opening.
            if (phone.mode == "quit")
            {
                paused = phone.toggle();
                phone.mode = "contacts";
            }
            

            // Everything below stops while paused or while the system guide is showing.
            if (paused || Guide.IsVisible) return;

            checkAlertBox(gameTime);

            character.update(gameTime);

            Advancement.Update(gameTime, this);

            // Overlay colours are recomputed on every frame, so people who move or appear get
            // coloured too.
            if (overlayMode == 1)
            {
                overlayWeapons();
            }

            if (overlayMode == 2)
            {
                overlayIntentions();
            }

            //Camera Position
            if (cameraMode == 0) 
            {
                // The destination puts the character at the screen centre: position minus half the
                // visible world size. With a 1280-pixel-wide screen at scale 2, that is 320 units
                // left of the character. Within 10 units the camera snaps to the spot.
                if (cameraTarget == null)
                {
                    cameraDestination.X = character.getPosition().X - screen.X / scale / 2;
                    cameraDestination.Y = character.getPosition().Y - screen.Y / scale / 2;
                    if (calcDistance(cameraDestination, camera) < 10)
                    {
                        camera.X = character.getPosition().X - screen.X / scale / 2;
                        camera.Y = character.getPosition().Y - screen.Y / scale / 2;
                    }
                }
                else
                {
                    // A followed person's world position is tile position plus local position,
                    // centred in the same way.
                    cameraDestination.X = cameraTarget.getTileInfo().Position.X + cameraTarget.getPosition().X - screen.X / scale / 2;
                    cameraDestination.Y = cameraTarget.getTileInfo().Position.Y + cameraTarget.getPosition().Y - screen.Y / scale / 2;
                    if (calcDistance(cameraDestination, camera) < 10)
                    {
                        camera.X = cameraTarget.getTileInfo().Position.X + cameraTarget.getPosition().X - screen.X / scale / 2;
                        camera.Y = cameraTarget.getTileInfo().Position.Y + cameraTarget.getPosition().Y - screen.Y / scale / 2;
                    }

                }
            }
            // The camera eases until both position and zoom match. Only then does easing-back mode
            // 1 switch to following mode 0.
            if (!camera.Equals(cameraDestination) || scale != scaleDestination) 
            {
                adjustCamera(gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                if (cameraMode == 1) cameraMode = 0;
            }

            //find nearest tiles
            if (!filledNears)
            {
                // Runs once, after all tiles and infos exist, and gives every tile the nearest
                // building of each type.
                foreach (Tile t in grid)
                {
                    t.addInfo(fillNearests(t.getInfo()));
                }
                filledNears = true;
            }
            //Update the tile class
            foreach (Tile t in grid)
            {
                t.update(gameTime);
                // Each tile is handed the character's stop square.
                t.checkStops(character.stopSquare);
                // A departing person's checkTransfer value is used as an index into grid for the
                // destination tile. The person is added there along with the source tile's
                // position, and the source tile's transfer is then cleared.
                if (t.checkTransfer())
                {
                    grid.ElementAt(t.getTransfer().checkTransfer()).addPerson(t.getTransfer(), t.getPosition());
                    t.clearTransfer();
                }

                //Fulfills needs of each
                foreach (Person p in t.getPop())
                {
                    checkNeeds(p, t);
                }
            }
        }

        private void checkAlertBox(GameTime gameTime)
        {
            // A queued alert is shown when there is no current one or the current one is hidden.
            // The current box keeps updating so its animations run.
            if ((alertBox == null || !alertBox.visible) && alertQ.Count > 0)
            {
                alertBox = alertQ.Dequeue();
                alertBox.visible = true;
            }

            if (alertBox != null)
            {
                alertBox.update(gameTime);
            }
        }

        //needs to called when any new tile is built, this is typically done in kill
        public void addProhibZone(Rectangle prohib)
        {
            // The collider extends 5 units left and above the zone and 10 units right and below
            // it. clearProhibZones and removeProhibZone rebuild this same rectangle to remove it,
            // so the three must stay in step.
            prohibZones.Add(prohib);
            character.addCollider(new Rectangle(prohib.X - 5, prohib.Y - 5, prohib.Width + 15, prohib.Height + 15));
        }

        public void newAlert(List<string> text, bool over = false)
        {
            // A null list makes no alert.
            if (text == null) return;
            // Placed at a quarter of the screen width and half the title-safe top.
            MsgBox alert = new MsgBox(new Vector2(Game1.screenWidth / 4, (Game1.titleSafeArea.Top / 2)), 150, null, false, true);
            foreach (string t in text)
            {
                alert.addLine(t, 15f, true);
            }
            alert.setColor(Color.Green);

            // Shifted down by half its height after the lines have been added.
            alert.position.Y += alert.height/2;

            

            alert.addLine("", 5, false);

            // The box expands, waits, collapses and hides. checkAlertBox moves to the next alert
            // once the box is no longer visible.
            alert.addAnimation("expand 2.5");
            alert.addAnimation("wait 5000");
            alert.addAnimation("collapse 2.5");
            alert.addAnimation("hide");

            alert.scales = false;
            alert.fillBG = true;

            // With over set, pending alerts are dropped and the current one is hidden, so this
            // alert appears on the next update.
            if (!over) alertQ.Enqueue(alert);

            else
            {
                alertQ.Clear();
                alertQ.Enqueue(alert);
                if (alertBox != null) alertBox.visible = false;
            }

        }

        //takes the intentions of the people and changes their state if they do something special, any special tiles shoud be added here
        private void checkNeeds(Person p, Tile tile)
        {
            // Needs are strings of the form "verb@argument". "target@random" picks a random
            // target. "kill@target$a$b" splits the whole string at '$' into "kill@target", "a" and
            // "b", then calls the tile's kill with the person's target, the person, "a" and "b".
            // "passerbys" must match exactly.
            String need = p.checkNeeds();
            if (need.Split('@')[0] == "target") p.setTarget(findTarget(need.Split('@')[1]));
            if (need.Split('@')[0] == "kill")
            {
                if (need.Split('@')[1].Split('$')[0] == "target")
                {
                    tile.kill(p.getTarget(), p, need.Split('$')[1], need.Split('$')[2]);
                }
            }
            if (need == "passerbys") { tile.checkPasserbys(p); }

        }

        //DEBUG tool, specify a random target for a person to follow
        private Person findTarget(String tar)
        {
            // Only "random" is handled. It returns null when no person anywhere can go insane.
            // Otherwise it draws random tiles and indexes until it lands on a person who can. On a
            // tile with no people, Next(0, 0) gives 0, indexing throws, and the catch just
            // retries.
            int tilenum = 0;
            int index = 0;
            bool found = false;
            if (tar == "random") {
                if (!grid.Exists(t => t.getPop().Exists(q => q.canInsane))) return null;
                while (!found) {
                    try {
                        tilenum = random.Next(0, grid.Count);
                        index = random.Next(0, grid[tilenum].getPop().Count);
                        found = grid[tilenum].getPop()[index].canInsane;
                    }
                    catch { }
                }
                return grid[tilenum].getPop()[index];
            } 
            else return null;
        }

        //Called by right thumbstick and trigger movement to adjust zoom
        public void modScale(float mod)
        {
            // Zoom changes only when the camera is not following. The destination is set to match
            // so that adjustCamera doesn't undo the change. For example, a mod of -0.015 at scale
            // 2 gives 1.97.
            if (cameraMode != 0)
            {
                scale += mod * scale;
            }
            scaleDestination = scale;
        }

        //Adjusts camera by a specific amount, bounded to the grid limits
        public void modCamera(Vector2 mod)
        {
            Vector2 preCamera = camera;
            // The stick offset arrives in pixels and is turned into world units.
            mod.X /= scale;
            mod.Y /= scale;
            camera.X += (mod.X);
            camera.Y += (mod.Y);
            // Outside location mode, each axis undoes its move if it crosses a limit in the
            // direction of travel, so a move back toward the map is always allowed. The right edge
            // is crossed when camera.X * scale + screen.X exceeds (X + Z) * scale. With X = -200,
            // Z = 1540, scale 1 and a 1280 screen, camera.X stops at 60.
            if (cameraMode != 3)
            {
                if (camera.X < cameraLimits.X && mod.X < 0)
                {
                    camera.X = preCamera.X;
                }
                if ((camera.X * scale + screen.X) > (cameraLimits.X * scale + cameraLimits.Z * scale) && mod.X > 0)
                {
                    camera.X = preCamera.X;
                }
                if (camera.Y < cameraLimits.Y && mod.Y < 0)
                {
                    camera.Y = preCamera.Y;
                }
                if ((camera.Y * scale + screen.Y) > (cameraLimits.Y * scale + cameraLimits.W * scale) && mod.Y > 0)
                {
                    camera.Y = preCamera.Y;
                }
               
            }
            // The destination is set to match so that adjustCamera doesn't pull the camera back.
            cameraDestination.X = camera.X;
            cameraDestination.Y = camera.Y;
        }

        //Center the camera on a given character with a specific zoom
        public void centerCamera(float newScale)
        {
            // The visible half-size is taken at the new scale rather than the current one, so the
            // character is centred once the zoom finishes.
            cameraDestination.X = character.getPosition().X - character.getSize().X / 2 - screen.X / newScale / 2;
            cameraDestination.Y = character.getPosition().Y - character.getSize().Y / 2 - screen.Y / newScale / 2;
            scaleDestination = newScale;
        }

        //Input described in monogame class
        public void leftStickMoved(Vector2 disp, float amount) 
        {
            if (playingCinematic) return;
            if (cameraMode == 0)
            {
                if (!paused)
                {
                    // Y is negated so pushing the stick up moves up the screen. The character
                    // moves at a fifth of the offset the camera would get in location mode.
                    character.Move(new Vector2(disp.X * amount / 5, -disp.Y * amount / 5));
                }
            }
            if (cameraMode == 3) modCamera(new Vector2(disp.X * amount, -disp.Y * amount));
            if (brand.Visible)
            {
                brand.moveSelected(-disp.Y);
            }
            if (StartMenu.Visible)
            {
                StartMenu.moveSelected(disp.X, -disp.Y);
            }
        }

        public void rightStickMoved(Vector2 disp, float amount)
        {
            if (playingCinematic) return;
            if (StartMenu.Visible)
            {
                // The start menu takes the right stick first. Otherwise it pans only in the
                // overview.
                StartMenu.rightStick(disp, amount);
            }
            else if (cameraMode == 2) modCamera(new Vector2(disp.X * amount, -disp.Y * amount));
        }

        public void triggers(String trigger, float mod)
        {
            if (StartMenu.Visible)
            {
                StartMenu.triggers(trigger, mod);
            }
            else
            {
                // No zoom while easing back. The limits are checked before each change, so the
                // scale can end slightly past 0.1 or 4. In follow mode modScale leaves the scale
                // as it is.
                if (cameraMode == 1) return;
                if (trigger == "left" && scale > .1f) modScale(-0.015f * mod);
                if (trigger == "right" && scale < 4) modScale(0.015f * mod);
            }
            
        }

        public void aButton() 
        {
            if (playingCinematic)
            {
                // During a cinematic, A only skips it.
                MissionControl.skipCinema();
            }
            else if (brand.Visible || phone.Visible || StartMenu.Visible)
            {
                // Every open menu gets the press. A brand answer of "sel location" switches to map
                // location picking.
                if (brand.Visible)
                {
                    string conf = brand.affirm();
                    if (conf == "sel location")
                    {
                        cameraMode = 3;
                        selecting = "location";
                    }
                }
                if (phone.Visible)
                {
                    phone.affirm();
                }
                if (StartMenu.Visible)
                {
                    StartMenu.affirm();
                }
            }
            else
            {
                // Ripping needs a selected person and a positive stop square Z. The result
                // replaces any queued alerts.
                if (selected != null && character.stopSquare.Z > 0)
                {
                    if (cameraMode != 3) newAlert(character.rip(selected), true);
                }

                if (cameraMode == 3)
                {
                    // Confirming a location hands the point and tile to the brand menu, goes back
                    // to following at base zoom, snaps the camera there straight away, and shows
                    // the menu again.
                    if (selecting == "location")
                    {
                        brand.giveSpecialCoordinates(selectedPt, selectedTile);
                        cameraMode = 0;
                        scale = baseScale;
                        centerCamera(scale);
                        camera = cameraDestination;
                        selecting = "";
                        brand.Visible = true;
                    }
                }

                // Overlays cycle 0 to 1 when anguish is at least 3, 1 to 2 when rage is at least
                // 4, and back to 0 from 2, or from 1 when rage is below 4. With rage at least 4
                // and anguish below 3, 0 goes straight to 2. With anguish 3 and rage 4, the cycle
                // runs 0, 1, 2, 0.
                if (cameraMode == 2)
                {
                    if (overlayMode == 0 && Player.anguish >= 3)
                    {
                        overlayMode = 1;
                    }
                    else if (overlayMode == 1 && Player.rage >= 4)
                    {
                        overlayMode = 2;
                    }
                    else if (overlayMode == 2 || (overlayMode == 1 && Player.rage < 4))
                    {
                        overlayMode = 0;
                        clearOverlays();
                    }
                    else if (overlayMode == 0 && Player.rage >= 4)
                    {
                        overlayMode = 2;
                    }
                }
            }
        }

        public void bButton(bool pressed) 
        {
            if (playingCinematic) return;
            // In modes 1 and 2, B can close the phone. toggle returns the new pause state.
            if ((cameraMode == 1 || cameraMode == 2) && phone.Visible && pressed)
            {
                if (phone.deny())
                {
                    paused = phone.toggle();
                }
            }

            // Modes 1 and 2 stop here, so holding a stop only works while following.
            if (cameraMode != 0 && cameraMode != 3) return;
            if (pressed)
            {
                // Cancelling location picking restores following at base zoom like a confirm does,
                // but tells the brand menu to deny instead.
                if (cameraMode == 3)
                {
                    cameraMode = 0;
                    scale = baseScale;
                    centerCamera(scale);
                    camera = cameraDestination;
                    selecting = "";
                    brand.Visible = true;
                    brand.deny();
                }
                else
                {
                    // Holding B sets stopDown when the character has abilities, and releasing
                    // clears it. Open menus also take the press as a back action.
                    if (!paused && character.hasAbilities) character.stopDown = true;
                    if (brand.Visible)
                    {
                        brand.deny();
                    }
                    if (phone.Visible)
                    {
                        if (phone.deny())
                        {
                            paused = phone.toggle();
                        }
                    }
                    if (StartMenu.Visible)
                    {
                        StartMenu.deny();
                    }
                }
            }
            else
            {
                if (!paused) character.stopDown = false;
            }
        }

        public void yButton() 
        {
            if (playingCinematic) return;
            if (selected == null) return;
            if (!character.hasAbilities) return;
            if (phone.Visible) return;
            if (StartMenu.Visible) return;
            // showBrandMenu runs first and opens the menu when it is closed. So the first press
            // opens it, and a later press while it is open finalises the brand if allowed and
            // closes it.
            if (!showBrandMenu() && cameraMode != 3 && brand.canFinal())
            {
                finalBrand();
                killBrandMenu();
            }
        }

        public void xButton()
        {
            if (playingCinematic) return;
            if (brand.Visible) return;
            if (cameraMode == 3) return;
            // X is ignored while the start menu shows another page. Otherwise it sets the
            // milestones page and toggles the menu, so a second press closes it.
            if (StartMenu.Visible && !StartMenu.showMilestones) return;
            StartMenu.showMilestones = true;
            paused = StartMenu.toggle();
        }

        public void dPad(string dir)
        {
            if (playingCinematic) return;
            if (brand.Visible) return;
            if (cameraMode == 3) return;
            if (StartMenu.Visible) return;
            if (phone.Visible)
            {
                // With the phone open, up and down move the selection by large steps. Up with the
                // phone closed opens it and pauses.
                if (dir == "up") phone.moveSelected(-1000);
                if (dir == "down") phone.moveSelected(1000);

            }
            if (!phone.Visible && dir == "up") paused = phone.toggle();
        }

        public void startButton()
        {
            if (playingCinematic) return;
            if (brand.Visible) return;
            if (cameraMode == 3) return;
            // Start is ignored while the overview or milestones page is showing.
            if (StartMenu.Visible && (StartMenu.showOverview || StartMenu.showMilestones)) return;
            paused = StartMenu.toggle();
        }

        public void backButton()
        {
            if (playingCinematic) return;
            if (brand.Visible) return;
            if (cameraMode == 3) return;
            // Back opens the overview page, or closes the menu if that page is showing.
            if (StartMenu.Visible && !StartMenu.showOverview) return;
            StartMenu.showOverview = true;
            paused = StartMenu.toggle();
        }

        public Tile findClosestTile(Vector2 pt)
        {
            float tmp;
            Tile closest = null;
            // Distances are measured to each tile's position plus (100, 100). The search starts at
            // grid[0], so the grid must not be empty, and on a tie the earlier tile wins.
            Vector2 curTile = new Vector2(grid[0].getPosition().X + 100, grid[0].getPosition().Y + 100);
            float min = (float)calcDistance(pt, curTile);
            closest = grid[0];
            foreach (Tile t in grid)
            {
                curTile = new Vector2(t.getPosition().X + 100, t.getPosition().Y + 100);
                tmp = (float)calcDistance(pt, curTile);
                if (tmp < min)
                {
                    min = tmp;
                    closest = t;
                }
            }

            return closest;
        }

        public Vector2 findClosestStreet(Vector2 pt, Tile myTile)
        {
            if (myTile == null) return new Vector2(0, 0);
            List<Vector2> allPts = new List<Vector2>();

            // Candidates are relative to the tile's corner. Indexes 0 to 3 are the corner, (0,
            // 195), (195, 0) and the entrance.
            Vector2 pt2 = new Vector2(pt.X - myTile.getPosition().X, pt.Y - myTile.getPosition().Y);

            Vector2 toRet = new Vector2(0, 0);

            allPts.Add(new Vector2(0,0));
            allPts.Add(new Vector2(0, 195));
            allPts.Add(new Vector2(195, 0));
            allPts.Add(myTile.getEntrancePt());

            // These four loops put points every 5 units along the top, left, bottom and right
            // edges, out to 195.
            for (int i = 1; i < 40; i++)
            {
                allPts.Add(new Vector2(allPts[0].X + (5 * i), allPts[0].Y));
            }

            for (int i = 1; i < 40; i++)
            {
                allPts.Add(new Vector2(allPts[0].X, allPts[0].Y + (5 * i)));
            }

            for (int i = 1; i < 40; i++)
            {
                allPts.Add(new Vector2(allPts[1].X + (5 * i), allPts[1].Y));
            }
            for (int i = 1; i < 40; i++)
            {
                allPts.Add(new Vector2(allPts[2].X , allPts[2].Y + (5 * i)));
            }

            // Entrance 1 adds nine points stepping 5 units in +X from the entrance, 2 in +Y, 3 in
            // -X and 4 in -Y.
            int entrance = myTile.getInfo().Entrance;

            if (entrance == 1)
            {
                for (int i = 1; i < 10; i++)
                {
                    allPts.Add(new Vector2(allPts[3].X + (5 * i), allPts[3].Y));
                }
            }

            if (entrance == 2)
            {
                for (int i = 1; i < 10; i++)
                {
                    allPts.Add(new Vector2(allPts[3].X, allPts[3].Y + (5 * i)));
                }
            }

            if (entrance == 3)
            {
                for (int i = 1; i < 10; i++)
                {
                    allPts.Add(new Vector2(allPts[3].X - (5 * i), allPts[3].Y));
                }
            }

            if (entrance == 4)
            {
                for (int i = 1; i < 10; i++)
                {
                    allPts.Add(new Vector2(allPts[3].X , allPts[3].Y - (5 * i)));
                }
            }

            // The nearest candidate within 10000 wins, and the result stays relative to the tile.
            // For example, a point at (100, 3) on the tile gives (100, 0).
            float min = 10000;

            foreach (Vector2 p in allPts)
            {
                double dist = calcDistance(pt2, p);
                if (dist < min)
                {
                    min = (float)dist;
                    toRet = p;
                }
            }

            return toRet;
        }



        //calculates distance between two points
        public static double calcDistance(Vector2 pt1, Vector2 pt2)
        {
            // Straight-line distance. From (0, 0) to (3, 4) it is 5.
            double res = ((pt2.X - pt1.X) * (pt2.X - pt1.X)) + ((pt2.Y - pt1.Y) * (pt2.Y - pt1.Y));
            return Math.Sqrt(Math.Abs(res));
        }

        public void finalBrand()
        {
            // Nothing happens and no sound plays when the menu has no key intentions. Otherwise
            // every tile is handed the selected person with the menu's choices.
            if (brand.getKeyIntents().Count == 0) return;
            foreach (Tile t in grid)
                t.finalBrand(selected, brand.getFinal(), brand.getKeyIntents());
            Sound.Play("brand");
        }

        public bool showBrandMenu() 
        {
            // Opens only when closed, with a positive stop square Z and outside location mode. It
            // reads selected, so callers must make sure it is not null, as yButton does. The game
            // is paused while the menu is up.
            if (!brand.Visible && character.stopSquare.Z > 0 && cameraMode != 3)
            {
                brand = new BrandMenu(selected.getName(), character.getRootIntentions(), selected.getInventory());
                brand.Visible = true;
                brand.startAnim();
                paused = true;
                return true;
            }
            return false;
        }

        public void killBrandMenu()
        {
            // Swaps in the placeholder menu and unpauses.
            brand = new BrandMenu("null", null, new List<string>());
            paused = false;
        }

        private TileInfo fillNearests(TileInfo info)
        {
            // Nearest and NearestTags are parallel lists. The entry at each index of Nearest is
            // the Number of the nearest tile of the type at the same index of NearestTags, or -1
            // if there is none.
            info.Nearest.Add(fillNear(info, "bar"));
            info.NearestTags.Add("bar");
            info.Nearest.Add(fillNear(info, "gun store"));
            info.NearestTags.Add("gun store");
            info.Nearest.Add(fillNear(info, "liquor store"));
            info.NearestTags.Add("liquor store");
            info.Nearest.Add(fillNear(info, "grocery store"));
            info.NearestTags.Add("grocery store");
            info.Nearest.Add(fillNear(info, "offices"));
            info.NearestTags.Add("offices");
            info.Nearest.Add(fillNear(info, "movie theater"));
            info.NearestTags.Add("movie theater");
            info.Nearest.Add(fillNear(info, "shopping mall"));
            info.NearestTags.Add("shopping mall");
            info.Nearest.Add(fillNear(info, "asylum"));
            info.NearestTags.Add("asylum");
            info.Nearest.Add(fillNear(info, "sports store"));
            info.NearestTags.Add("sports store");
            info.Nearest.Add(fillNear(info, "research lab"));
            info.NearestTags.Add("research lab");
            info.Nearest.Add(fillNear(info, "restaurant"));
            info.NearestTags.Add("restaurant");
            info.Nearest.Add(fillNear(info, "office store"));
            info.NearestTags.Add("office store");
            info.Nearest.Add(fillNear(info, "shipping depot"));
            info.NearestTags.Add("shipping depot");
            info.Nearest.Add(fillNear(info, "cell station"));
            info.NearestTags.Add("cell station");
            return info;

        }

        private int fillNear(TileInfo info, string s) 
        {
            // Distance counts rows plus columns. Only tiles strictly closer than grid.Count count,
            // so -1 comes back when none match. For example, row 2, column 3 to row 4, column 1 is
            // 4. A tile of the same type as the info itself scores 0.
            int nearestDistance = grid.Count;
            int numTile = -1;
            int distance;
            foreach (Tile t in grid) 
            {
                if (t.getTileType() == s)
                {
                    distance = Math.Abs(t.getInfo().Row - info.Row) + Math.Abs(t.getInfo().Column - info.Column);
                    if (distance < nearestDistance) 
                    {
                        nearestDistance = distance;
                        numTile = t.getInfo().Number;
                    }
                }
            }
            return numTile;
        }

        public void startPlayingCinema(bool phonering)
        {
            // Snaps zoom to base at once and locks most input until playingCinematic is cleared.
            if (phonering) Sound.Play("phonering2");
            playingCinematic = true;
            scale = baseScale;
            scaleDestination = baseScale;
        }

        public void rePopulate(int tileNum)
        {
            // tileNum is an index into grid.
            grid[tileNum].createPerson();
        }

        public void clearProhibZones()
        {
            foreach (Rectangle prohib in prohibZones)
            {
                // Rebuilds the padded rectangle addProhibZone used, so each matching collider can
                // be removed.
                character.removeCollider(new Rectangle(prohib.X - 5, prohib.Y - 5, prohib.Width + 15, prohib.Height + 15));
            }
            prohibZones.Clear();
        }

        public void removeProhibZone(int i)
        {
            // i is an index into prohibZones, and the zone's padded collider is removed along with
            // it.
            Rectangle prohib = prohibZones[i];
            character.removeCollider(new Rectangle(prohib.X - 5, prohib.Y - 5, prohib.Width + 15, prohib.Height + 15));
            prohibZones.RemoveAt(i);
        }
    }
}
