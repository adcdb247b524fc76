/*
 * Runs a pause overlay with three modes that share static state: a two-item pause box with a quit
 * confirmation, a paged overview image the player can pan and zoom, and a 6-by-4 milestone grid.
 * Init must run once, after the screen size is known, to place the box and fill the milestone text
 * tables keyed by (column, row). The input handlers only change flags, the cursor and counters.
 * Update advances the time-based fades and timers each frame, and Draw reads the same fields to
 * render whichever mode is active. Closing sets fadingOut, after which Update lowers the backdrop
 * opacity and, at zero, hides the menu and clears the mode flags.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Hypno
{
    public static class StartMenu
    {
        /// <summary>
        /// True from toggle until Update finishes a fade-out, so it stays true while the backdrop
        /// is still fading away.
        /// </summary>
        public static bool Visible = false;
        /// <summary>
        /// Pixel size of the pause box body; Draw adds 10-pixel borders around it.
        /// </summary>
        private static float width = 300;
        /// <summary>
        /// 120 for the pause box and 130 while the quit confirmation is shown; affirm switches it
        /// and Update restores 120 on close.
        /// </summary>
        private static float height = 120;
        /// <summary>
        /// Top-left of the pause box, computed once in Init from the 120 height, so the taller
        /// confirmation box grows downward rather than staying centred.
        /// </summary>
        private static Vector2 position;
        /// <summary>
        /// True while the box asks whether to lose mission progress; selected then means No (0) or
        /// Yes (1) instead of Resume (0) or Main Menu (1).
        /// </summary>
        private static bool confirm = false;
        /// <summary>
        /// Highlighted row of the pause box, only ever 0 or 1.
        /// </summary>
        private static int selected = 0;
        /// <summary>
        /// Alpha of the full-screen backdrop in byte units. It rises toward 200 at 0.8 per
        /// millisecond, about 250 ms, and may pass 200 by up to one frame's step.
        /// </summary>
        private static float bgOpacity = 0;
        /// <summary>
        /// Milliseconds since the last accepted stick move; moveSelected ignores input until this
        /// exceeds 300, which paces held sticks to roughly three steps a second.
        /// </summary>
        private static int menuTimer = 0;
        /// <summary>
        /// While true, Draw shows only the backdrop and Update fades it out, then resets the menu
        /// state.
        /// </summary>
        private static bool fadingOut = false;
        /// <summary>
        /// Set together with fadingOut on every closing path in affirm and deny, but not on the
        /// quit-to-main-menu path in Update.
        /// </summary>
        public static bool doUnpause = false;
        public static bool showOverview = false;
        /// <summary>
        /// Overview page shown, starting at 1. affirm advances it up to 4, and Draw forces 5 once
        /// the current mission's index is at least 2.
        /// </summary>
        public static int overviewPage = 1;
        /// <summary>
        /// Opacity, from 0 to 1, of the current overview page over the previous one; affirm sets 0
        /// on each page turn.
        /// </summary>
        private static float overviewFade = 1;
        /// <summary>
        /// Set when the player confirms Yes; Update then waits for MissionControl.shouldSave to
        /// clear before leaving.
        /// </summary>
        private static bool shouldQuit = false;
        /// <summary>
        /// Overview zoom factor, kept near the range 1 to 2 by triggers.
        /// </summary>
        private static float scale = 1f;
        /// <summary>
        /// Pan offset of the overview image in screen pixels, limited by rightStick.
        /// </summary>
        private static Vector2 overviewPosition = new Vector2(0, 0);
        public static bool showMilestones = false;
        /// <summary>
        /// 1-based (column, row) cursor in the milestone grid. moveSelected keeps it within 1..6 by
        /// 1..4 and at most one cell past the player's level in that row.
        /// </summary>
        public static Vector2 selectedMilestone = new Vector2(1, 1);
        /// <summary>
        /// The three tables share (column, row) keys. Titles and descriptions cover all 24 cells,
        /// while unlocks exist only for some cells, so Draw checks that table with ContainsKey.
        /// </summary>
        public static Dictionary<Vector2, string> mileTitles = new Dictionary<Vector2, string>();
        public static Dictionary<Vector2, string> mileDescriptions = new Dictionary<Vector2, string>();
        public static Dictionary<Vector2, string> mileUnlocks = new Dictionary<Vector2, string>();
        /// <summary>
        /// Grid cell whose lock blinks in Draw; (0, 0) means none.
        /// </summary>
        public static Vector2 justUnlocked = new Vector2(0, 0);
        /// <summary>
        /// Milliseconds the blink has run; Update clears justUnlocked when it reaches 5000.
        /// </summary>
        public static int justUnlockedTimer = 0;
        /// <summary>
        /// While true, Draw covers the milestone grid with a tutorial image, and the blink timer is
        /// held until affirm clears the flag.
        /// </summary>
        public static bool firstTime = false;
        /// <summary>
        /// Milliseconds counted after saving has finished; at 1000 Update hands control to the main
        /// menu.
        /// </summary>
        public static int quitTimer = 0;
        /// <summary>
        /// Must run exactly once: Dictionary.Add throws on a repeated key, so a second call would
        /// fail at the first entry. Game1.screenWidth and screenHeight must already be set, because
        /// the box position is derived from them.
        /// </summary>
        public static void Init()
        {
            // Centres the box on screen. For example, on 1280 by 720 the position is (640 - 150,
            // 360 - 60) = (490, 300).
            position = new Vector2((Game1.screenWidth/2) - (width/2), (Game1.screenHeight/2) - (height/2));
            
            // Row 1 of the grid is the one Draw fills from Player.depravity; rows 2, 3 and 4
            // follow hatred, rage and anguish.
            mileTitles.Add(new Vector2(1, 1), "Simultaneous Release");
            mileDescriptions.Add(new Vector2(1, 1), "Cause four deaths at once.");

            mileTitles.Add(new Vector2(2, 1), "Killing the Killer");
            mileDescriptions.Add(new Vector2(2, 1), "Complete the mission \"Killing the Killer\".");
            mileUnlocks.Add(new Vector2(1, 1), "New Hand-to-Hand Kill");

            mileTitles.Add(new Vector2(3, 1), "Tax Deductable");
            mileDescriptions.Add(new Vector2(3, 1), "Cause a devout person to kill three beggars.");

            mileTitles.Add(new Vector2(4, 1), "Fatal Attraction");
            mileDescriptions.Add(new Vector2(4, 1), "Kill three of a flirtatious person's dates in front of them.");
            mileUnlocks.Add(new Vector2(3, 1), "Larger Stop Square");

            mileTitles.Add(new Vector2(5, 1), "The Twins");
            mileDescriptions.Add(new Vector2(5, 1), "Complete the mission \"The Twins\".");

            mileTitles.Add(new Vector2(6, 1), "Cruel and Unusual");
            mileDescriptions.Add(new Vector2(6, 1), "Interrogate 5 people who do not have mission information.");
            mileUnlocks.Add(new Vector2(6, 1), "New Hand-to-Hand Kill");

            // Row 2 entries begin here, with the same column numbering 1 to 6.
            mileTitles.Add(new Vector2(1, 2), "Reddish-Yellow");
            mileDescriptions.Add(new Vector2(1, 2), "Cause the deaths of three people with the coward trait.");
            mileUnlocks.Add(new Vector2(1, 2), "Increased Movement Speed");

            mileTitles.Add(new Vector2(2, 2), "Versatility");
            mileDescriptions.Add(new Vector2(2, 2), "Cause cowards to commit suicide with six different weapons.");

            mileTitles.Add(new Vector2(3, 2), "Office Feudalism");
            mileDescriptions.Add(new Vector2(3, 2), "Complete the mission \"Office Feudalism\".");

            mileTitles.Add(new Vector2(4, 2), "Familicide");
            mileDescriptions.Add(new Vector2(4, 2), "Cause someone to kill a family member.");
            mileUnlocks.Add(new Vector2(4, 2), "New Hand-to-Hand Kill");

            mileTitles.Add(new Vector2(5, 2), "Persuasion");
            mileDescriptions.Add(new Vector2(5, 2), "Complete the mission \"Persuasion\".");

            mileTitles.Add(new Vector2(6, 2), "Impure Thoughts");
            mileDescriptions.Add(new Vector2(6, 2), "Cause a devout person to kill three flirtatious people.");
            mileUnlocks.Add(new Vector2(6, 2), "Stop Square Expands Faster");

            // Row 3 entries begin here.
            mileTitles.Add(new Vector2(1, 3), "Anger Management");
            mileDescriptions.Add(new Vector2(1, 3), "Cause 15 deaths.");
            mileUnlocks.Add(new Vector2(1, 3), "Increased Branded Movement Speed");

            mileTitles.Add(new Vector2(2, 3), "Killing Spree");
            mileDescriptions.Add(new Vector2(2, 3), "Cause one person to kill 8 people.");

            mileTitles.Add(new Vector2(3, 3), "Photo Shoot");
            mileDescriptions.Add(new Vector2(3, 3), "Complete the mission \"Photo Shoot\".");

            mileTitles.Add(new Vector2(4, 3), "Centurion");
            mileDescriptions.Add(new Vector2(4, 3), "Cause 100 deaths.");
            mileUnlocks.Add(new Vector2(4, 3), "Survey Overlay for Unknown Intentions");

            mileTitles.Add(new Vector2(5, 3), "The Toxin");
            mileDescriptions.Add(new Vector2(5, 3), "Complete the mission \"The Toxin\".");

            mileTitles.Add(new Vector2(6, 3), "Stress Relief");
            mileDescriptions.Add(new Vector2(6, 3), "Cause 200 deaths.");
            mileUnlocks.Add(new Vector2(6, 3), "Increased Branded Pursuit Speed");

            // Row 4 entries begin here.
            mileTitles.Add(new Vector2(1, 4), "Payback");
            mileDescriptions.Add(new Vector2(1, 4), "Kill three people near the asylum.");
            mileUnlocks.Add(new Vector2(1, 4), "Larger Stop Square");

            mileTitles.Add(new Vector2(2, 4), "Lab Safety");
            mileDescriptions.Add(new Vector2(2, 4), "Complete the mission \"Lab Safety\".");

            mileTitles.Add(new Vector2(3, 4), "Quick Learner");
            mileDescriptions.Add(new Vector2(3, 4), "Cause 30 suicides.");
            mileUnlocks.Add(new Vector2(3, 4), "Survey Overlay for Weapons");

            mileTitles.Add(new Vector2(4, 4), "Lucky Number Seven");
            mileDescriptions.Add(new Vector2(4, 4), "Cause 7 suicides at once.");

            mileTitles.Add(new Vector2(5, 4), "Mass Suicide");
            mileDescriptions.Add(new Vector2(5, 4), "Cause 75 suicides.");

            mileTitles.Add(new Vector2(6, 4), "Shattered Glass");
            mileDescriptions.Add(new Vector2(6, 4), "Explore Lydia's past.");
            mileUnlocks.Add(new Vector2(6, 4), "Increased Branded Movement Speed");
        }
        /// <summary>
        /// x and y are a stick direction. The dominant axis decides the milestone move, so a
        /// diagonal push moves the cursor along only one axis. In the pause box only y matters:
        /// positive picks row 1 (Main Menu or Yes) and negative picks row 0.
        /// </summary>
        public static void moveSelected(float x, float y)
        {
            // Every call that passes this gate restarts the 300 ms wait, even when no cell or row
            // actually changes.
            if (menuTimer > 300)
            {
                if (y > 0)
                {
                    // Moving down into a row is allowed only if the column is at most that row's
                    // level plus one. For example, with hatred at 2, columns 1 to 3 can step from
                    // row 1 into row 2, but column 4 cannot.
                    if (showMilestones && selectedMilestone.Y < 4 && Math.Abs(y) > Math.Abs(x))
                    {
                        if (selectedMilestone.Y == 1 && selectedMilestone.X <= Player.hatred + 1)
                            selectedMilestone.Y += 1;
                        else if (selectedMilestone.Y == 2 && selectedMilestone.X <= Player.rage + 1)
                            selectedMilestone.Y += 1;
                        else if (selectedMilestone.Y == 3 && selectedMilestone.X <= Player.anguish + 1)
                            selectedMilestone.Y += 1;
                    }
                    if(!showMilestones && selected == 0)
                        selected = 1;
                }
                if (y < 0)
                {
                    // Moving up applies the same rule, checked against the level of the row being
                    // entered: depravity for row 1, hatred for row 2 and rage for row 3.
                    if (showMilestones && selectedMilestone.Y > 1 && Math.Abs(y) > Math.Abs(x))
                    {
                        if (selectedMilestone.Y == 2 && selectedMilestone.X <= Player.depravity + 1)
                            selectedMilestone.Y -= 1;
                        else if (selectedMilestone.Y == 3 && selectedMilestone.X <= Player.hatred + 1)
                            selectedMilestone.Y -= 1;
                        else if (selectedMilestone.Y == 4 && selectedMilestone.X <= Player.rage + 1)
                            selectedMilestone.Y -= 1;
                    }
                    if (!showMilestones && selected == 1)
                        selected = 0;
                }
                if (x > 0)
                {
                    // Moving right is allowed while the column is no greater than the current
                    // row's level, so the cursor can reach at most the first cell still in
                    // progress. With depravity at 2 in row 1 it stops at column 3.
                    if (showMilestones && selectedMilestone.X < 6 && Math.Abs(x) > Math.Abs(y))
                    {
                        if (selectedMilestone.Y == 1 && selectedMilestone.X <= Player.depravity)
                            selectedMilestone.X += 1;
                        if (selectedMilestone.Y == 2 && selectedMilestone.X <= Player.hatred)
                            selectedMilestone.X += 1;
                        if (selectedMilestone.Y == 3 && selectedMilestone.X <= Player.rage)
                            selectedMilestone.X += 1;
                        if (selectedMilestone.Y == 4 && selectedMilestone.X <= Player.anguish)
                            selectedMilestone.X += 1;
                    }
                }
                // Moving left needs no level check, because every cell to the left of a reachable
                // one is already reachable.
                if (x < 0)
                {
                    if (showMilestones && selectedMilestone.X > 1 && Math.Abs(x) > Math.Abs(y))
                    {
                        selectedMilestone.X -= 1;
                    }
                }
                menuTimer = 0;
            }
        }
        /// <summary>
        /// Returns the new visibility. Hiding only starts the fade, so Visible stays true until
        /// Update finishes it.
        /// </summary>
        public static bool toggle()
        {
            if (Visible)
            {
                fadingOut = true;
                return false;
            }
            else
            {
                Visible = true;
                return true;
            }
        }
        /// <summary>
        /// Handles the confirm button for whichever mode is active, checked in priority order:
        /// overview, milestones, then the pause box and its confirmation.
        /// </summary>
        public static void affirm()
        {
            if (showOverview)
            {
                // Pages 1 to 3 advance and restart the crossfade. Any page of 4 or more closes the
                // menu, including the forced page 5.
                if (overviewPage < 4)
                {
                    overviewPage++;
                    overviewFade = 0;
                }
                else
                {
                    fadingOut = true;
                    doUnpause = true;
                }
            }
            else if(showMilestones)
            {
                // Dismissing the milestone screen also retires the first-time tutorial, which lets
                // the unlock blink timer start running on later visits.
                if (firstTime)
                    firstTime = false;
                fadingOut = true;
                doUnpause = true;
            }
            else if (selected == 0 && !confirm)
            {
                fadingOut = true;
                doUnpause = true;
            }
            else if (selected == 1 && !confirm)
            {
                // Going from Main Menu into the confirmation places the cursor on No, so a second
                // press does not quit at once.
                confirm = true;
                height = 130;
                selected = 0;
            }
            else if (selected == 0 && confirm)
            {
                confirm = false;
                height = 120;
            }
            else if (selected == 1 && confirm)
            {
                // Quitting first asks MissionControl to save; Update completes the exit only after
                // shouldSave becomes false again.
                MissionControl.shouldSave = true;
                shouldQuit = true;
            }
        }
        /// <summary>
        /// Zooms the overview with the left and right triggers. The bound is checked before the
        /// step is added, so scale can pass a bound by one step; for example, 1.995 plus 0.01 gives
        /// 2.005.
        /// </summary>
        public static void triggers(string trigger, float mod)
        {            
            if (!showOverview)
                return;
            if (trigger == "left")
            {
                if(scale > 1)
                    scale -= .01f * mod;
            }
            if (trigger == "right")
            {
                if(scale < 2)
                    scale += .01f * mod;
            }
        }
        /// <summary>
        /// Pans the overview by disp times amount. The stick's Y is subtracted because stick Y and
        /// screen Y point in opposite directions. A move is applied only when it keeps the offset
        /// inside the range, and the snaps that follow pull any offset sitting on a bound slightly
        /// back inside.
        /// </summary>
        public static void rightStick(Vector2 disp, float amount)
        {
            if (!showOverview)
                return;
            if (overviewPosition.X + disp.X * amount >= -800 * scale && overviewPosition.X + disp.X * amount <= 800)
                overviewPosition.X += disp.X * amount;
            if (overviewPosition.Y + disp.Y * amount >= -600 * scale && overviewPosition.Y + disp.Y * amount <= 600)
                overviewPosition.Y -= disp.Y * amount;
            if (overviewPosition.X <= -800*scale)
                overviewPosition.X = (-800 * scale) + 5*scale;
            if (overviewPosition.X >= 800)
                overviewPosition.X = 790;
            if (overviewPosition.Y <= -600 * scale)
                overviewPosition.Y = (-600 * scale) + 5 * scale;
            if (overviewPosition.Y >= 600 * scale)
                overviewPosition.Y = 590;
        }
        /// <summary>
        /// Backs out of any mode at once, without going through the confirmation steps.
        /// </summary>
        public static void deny()
        {
            fadingOut = true;
            doUnpause = true;
        }
        /// <summary>
        /// Runs every frame while the menu is active. All rates here are per millisecond of game
        /// time, so fades last the same on any frame rate.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            float passed = gameTime.ElapsedGameTime.Milliseconds;
            menuTimer += (int)passed;
            // The quit countdown does not start until the save request has been cleared, then
            // gives one more second before the main menu takes over.
            if (shouldQuit && !MissionControl.shouldSave)
            {
                quitTimer += (int)passed;
                if (quitTimer >= 1000)
                {
                    // Showing the main menu and fading this overlay out are paired with resetting
                    // the overview zoom and pan, which the normal close path leaves unchanged.
                    Menu.Visible = true;
                    Menu.reset();
                    fadingOut = true;
                    shouldQuit = false;
                    quitTimer = 0;
                    scale = 1;
                    overviewPosition = new Vector2(0, 0);
                }
            }
            if (showOverview && overviewFade < 1)
            {
                // 0.0031372549 equals 0.8 / 255, the backdrop's own rate on a 0 to 1 scale, so a
                // page crossfade takes about 319 ms.
                overviewFade += .0031372549f * passed;
            }
            if (!fadingOut && bgOpacity < 200)
            {
                bgOpacity += .8f * passed;
            }
            // Clamping to 0 lets the equality test below succeed on the frame that crosses zero,
            // which runs the reset exactly once.
            if (fadingOut && bgOpacity > 0)
            {
                bgOpacity -= .8f * passed;
                if (bgOpacity < 0)
                    bgOpacity = 0;
                if (bgOpacity == 0)
                {
                    // The reset leaves overviewPage, scale and overviewPosition as they were.
                    Visible = false;
                    fadingOut = false;
                    confirm = false;
                    height = 120;
                    selected = 0;
                    showOverview = false;
                    showMilestones = false;
                }
            }
            // The blink timer runs only while the grid is visible and the tutorial is gone, so an
            // unlock shown behind the tutorial still blinks its full 5 seconds afterward.
            if(showMilestones && justUnlocked != new Vector2(0, 0) && !firstTime)
            {
                justUnlockedTimer += gameTime.ElapsedGameTime.Milliseconds;
            }
            if(justUnlockedTimer >= 5000)
            {
                justUnlockedTimer = 0;
                justUnlocked = new Vector2(0, 0);
            }
        }
        /// <summary>
        /// Draws the dimmed backdrop first and then only the active mode's content. Coordinates for
        /// the overview and milestone art are in a 1680 by 1050 design space, scaled and centred to
        /// the screen.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList)
        {
            spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(0, 0), new Rectangle(0, 0, Game1.screenWidth, Game1.screenWidth), new Color(Color.White, (byte)bgOpacity), 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
            // During a fade-out only the backdrop remains, so the panel content vanishes at once
            // while the dimming fades.
            if (fadingOut)
                return;
            if (showOverview)
            {
                if (MissionControl.curMissions[0].myIndex >= 2)
                    overviewPage = 5;
                // Uniform scale for the 1680 by 1050 art: take the smaller axis ratio and centre
                // the image along the other axis. On 1920 by 1080, X is 1.1429 and Y is 1.0286, so
                // both become 1.0286 and remaining.X is 0.1143 times 1680 / 2, which is 96 pixels.
                Vector2 sizeMod = new Vector2(Game1.screenWidth / 1680f, Game1.screenHeight / 1050f);
                Vector2 remaining = new Vector2(0, 0);
                if (sizeMod.X > sizeMod.Y)
                {
                    remaining.X = sizeMod.X - sizeMod.Y;
                    sizeMod.X = sizeMod.Y;
                }
                if (sizeMod.Y > sizeMod.X)
                {
                    remaining.Y = sizeMod.Y - sizeMod.X;
                    sizeMod.Y = sizeMod.X;
                }
                remaining = new Vector2(remaining.X * 1680 / 2, remaining.Y * 1050 / 2);
                if (overviewPage > 1)
                {
                    // The previous page is drawn opaque underneath, so the new page's rising alpha
                    // gives a crossfade instead of a fade from black.
                    spriteBatch.Draw(tex.getTex("overview-" + (overviewPage - 1)), new Vector2(remaining.X + overviewPosition.X, remaining.Y + overviewPosition.Y), new Rectangle(0, 0, 1680, 1050), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X * scale, sizeMod.Y * scale), SpriteEffects.None, 0);
                }
                spriteBatch.Draw(tex.getTex("overview-" + overviewPage), new Vector2(remaining.X + overviewPosition.X, remaining.Y + overviewPosition.Y), new Rectangle(0, 0, 1680, 1050), new Color(1f, 1f, 1f, overviewFade), 0f, new Vector2(0, 0), new Vector2(sizeMod.X * scale, sizeMod.Y * scale), SpriteEffects.None, 0);
            }
            else if (showMilestones)
            {
                Vector2 sizeMod = new Vector2(Game1.screenWidth / 1680f, Game1.screenHeight / 1050f);
                Vector2 remaining = new Vector2(0, 0);
                if (sizeMod.X > sizeMod.Y)
                {
                    remaining.X = sizeMod.X - sizeMod.Y;
                    sizeMod.X = sizeMod.Y;
                }
                if (sizeMod.Y > sizeMod.X)
                {
                    remaining.Y = sizeMod.Y - sizeMod.X;
                    sizeMod.Y = sizeMod.X;
                }
                remaining = new Vector2(remaining.X * 1680 / 2, remaining.Y * 1050 / 2);
                // The milestone screen uses the same letterbox calculation, without the overview's
                // pan and zoom.
                spriteBatch.Draw(tex.getTex("milestones"), remaining, new Rectangle(0, 0, 1680, 1050), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);

                // Each row draws overlay art clipped to the same design rectangle: filled cells up
                // to the row's level (153 pixels per column from x = 531), then one locked cell,
                // then unknown art for the rest. With depravity at 2 that gives filled 531 to 837,
                // a lock at 837 to 990, and unknown cells 459 pixels wide up to 1449.
                spriteBatch.Draw(tex.getTex("filled-milestones"), new Vector2(remaining.X + 531*sizeMod.X, remaining.Y + 111*sizeMod.Y), new Rectangle(531, 111, 153*Player.depravity, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.depravity < 6)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531+153*Player.depravity)*sizeMod.X, remaining.Y + 111*sizeMod.Y), new Rectangle(531 + 153 * Player.depravity, 111, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.depravity < 5)
                    spriteBatch.Draw(tex.getTex("unknown-milestones"), new Vector2(remaining.X + (531+153*Player.depravity+153)*sizeMod.X, remaining.Y + 111*sizeMod.Y), new Rectangle(531 + 153 * Player.depravity + 153, 111, (6 - Player.depravity - 1) * 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                // Blinks the lock over the just-unlocked cell in 200 ms phases; for example, a
                // timer of 450 gives 450 / 200 = 2, which is even, so the lock is drawn. The cell
                // is placed at 531 + 153 times justUnlocked.X.
                if(justUnlocked != new Vector2(0, 0) && justUnlocked.Y == 1 && (justUnlockedTimer / 200)%2 == 0)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531 + 153 * justUnlocked.X) * sizeMod.X, remaining.Y + 111 * sizeMod.Y), new Rectangle(531 + 153 * (int)justUnlocked.X, 111, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);

                // Row 2 uses hatred, with the row's top at 242, which is 111 + 131.
                spriteBatch.Draw(tex.getTex("filled-milestones"), new Vector2(remaining.X + 531 * sizeMod.X, remaining.Y + 242 * sizeMod.Y), new Rectangle(531, 242, 153*Player.hatred, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.hatred < 6)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531 + 153 * Player.hatred)*sizeMod.X, remaining.Y + 242*sizeMod.Y), new Rectangle(531 + 153 * Player.hatred, 242, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.hatred < 5)
                    spriteBatch.Draw(tex.getTex("unknown-milestones"), new Vector2(remaining.X + (531 + 153 * Player.hatred + 153)*sizeMod.X, remaining.Y + 242*sizeMod.Y), new Rectangle(531 + 153 * Player.hatred + 153, 242, (6 - Player.hatred - 1) * 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (justUnlocked != new Vector2(0, 0) && justUnlocked.Y == 2 && (justUnlockedTimer / 200) % 2 == 0)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531 + 153 * justUnlocked.X) * sizeMod.X, remaining.Y + 242 * sizeMod.Y), new Rectangle(531 + 153 * (int)justUnlocked.X, 242, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);

                // Row 3 uses rage, with the row's top at 373.
                spriteBatch.Draw(tex.getTex("filled-milestones"), new Vector2(remaining.X + 531 * sizeMod.X, remaining.Y + 373 * sizeMod.Y), new Rectangle(531, 373, 153*Player.rage, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.rage < 6)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531 + 153 * Player.rage)*sizeMod.X, remaining.Y + 373*sizeMod.Y), new Rectangle(531 + 153 * Player.rage, 373, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.rage < 5)
                    spriteBatch.Draw(tex.getTex("unknown-milestones"), new Vector2(remaining.X + (531 + 153 * Player.rage + 153)*sizeMod.X, remaining.Y + 373*sizeMod.Y), new Rectangle(531 + 153 * Player.rage + 153, 373, (6 - Player.rage - 1) * 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (justUnlocked != new Vector2(0, 0) && justUnlocked.Y == 3 && (justUnlockedTimer / 200) % 2 == 0)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531 + 153 * justUnlocked.X) * sizeMod.X, remaining.Y + 373 * sizeMod.Y), new Rectangle(531 + 153 * (int)justUnlocked.X, 373, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);

                // Row 4 uses anguish, with the row's top at 504.
                spriteBatch.Draw(tex.getTex("filled-milestones"), new Vector2(remaining.X + 531 * sizeMod.X, remaining.Y + 504 * sizeMod.Y), new Rectangle(531, 504, 153*Player.anguish, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.anguish < 6)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531 + 153 * Player.anguish)*sizeMod.X, remaining.Y + 504*sizeMod.Y), new Rectangle(531 + 153 * Player.anguish, 504, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (Player.anguish < 5)
                    spriteBatch.Draw(tex.getTex("unknown-milestones"), new Vector2(remaining.X + (531 + 153 * Player.anguish + 153)*sizeMod.X, remaining.Y + 504*sizeMod.Y), new Rectangle(531 + 153 * Player.anguish + 153, 504, (6 - Player.anguish - 1) * 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (justUnlocked != new Vector2(0, 0) && justUnlocked.Y == 4 && (justUnlockedTimer / 200) % 2 == 0)
                    spriteBatch.Draw(tex.getTex("locks-milestones"), new Vector2(remaining.X + (531 + 153 * justUnlocked.X) * sizeMod.X, remaining.Y + 504 * sizeMod.Y), new Rectangle(531 + 153 * (int)justUnlocked.X, 504, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                
                // The cursor ring converts the 1-based cell to a design offset; for example, (3,
                // 2) lands at (531 + 306, 111 + 131).
                spriteBatch.Draw(tex.getTex("circle"), new Vector2(remaining.X + (531 + (selectedMilestone.X-1)*153)*sizeMod.X, remaining.Y + (111 + (selectedMilestone.Y-1)*131)*sizeMod.Y), new Rectangle(0, 0, 153, 131), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                // The indexer is used directly because the titles and descriptions tables hold all
                // 24 cells that moveSelected can reach.
                spriteBatch.DrawString(fontList["Courier New 32 Bold"], mileTitles[selectedMilestone], new Vector2((int)(remaining.X + 480 * sizeMod.X), (int)(remaining.Y + 670 * sizeMod.Y)), Color.Black, 0f, new Vector2(0, 0), sizeMod.X, SpriteEffects.None, 0);
                spriteBatch.DrawString(fontList["Courier New 20 Bold"], mileDescriptions[selectedMilestone], new Vector2((int)(remaining.X + 480 * sizeMod.X), (int)(remaining.Y + 720 * sizeMod.Y)), Color.Black, 0f, new Vector2(0, 0), sizeMod.X, SpriteEffects.None, 0);

                spriteBatch.Draw(tex.getTex("progress-zero"), new Vector2(remaining.X + 466 * sizeMod.X, remaining.Y + 765 * sizeMod.Y), new Rectangle(0, 0, 748, 90), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                // moveSelected never lets the cursor go past the first unfinished cell, so any
                // other cell in the row is complete and keeps progress at 1.
                float progress = 1;
                if (selectedMilestone.Y == 1 && selectedMilestone.X == Player.depravity + 1)
                    progress = Advancement.depravityProgress;
                if (selectedMilestone.Y == 2 && selectedMilestone.X == Player.hatred + 1)
                    progress = Advancement.hatredProgress;
                if (selectedMilestone.Y == 3 && selectedMilestone.X == Player.rage + 1)
                    progress = Advancement.rageProgress;
                if (selectedMilestone.Y == 4 && selectedMilestone.X == Player.anguish + 1)
                    progress = Advancement.anguishProgress;
                // The bar always shows at least 10 pixels, and the remaining 738 pixels scale with
                // progress; for example, 0.5 gives 10 + 369 = 379 pixels.
                spriteBatch.Draw(tex.getTex("progress"), new Vector2(remaining.X + 466 * sizeMod.X, remaining.Y + 765 * sizeMod.Y), new Rectangle(0, 0, (int)(10 + (738 * progress)), 90), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                if (mileUnlocks.ContainsKey(selectedMilestone))
                {
                    // A full bar counts as unlocked, so the first unfinished cell also reads
                    // "Unlocked" if its progress is exactly 1.
                    if (progress == 1)
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Unlocked: " + mileUnlocks[selectedMilestone], new Vector2((int)(remaining.X + 480 * sizeMod.X), (int)(remaining.Y + 850 * sizeMod.Y)), Color.Green, 0f, new Vector2(0, 0), sizeMod.X, SpriteEffects.None, 0);
                    else
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Unlocks: " + mileUnlocks[selectedMilestone], new Vector2((int)(remaining.X + 480 * sizeMod.X), (int)(remaining.Y + 850 * sizeMod.Y)), Color.Black, 0f, new Vector2(0, 0), sizeMod.X, SpriteEffects.None, 0);
                }

                if(firstTime)
                {
                    // A second dimming layer sits between the grid and the tutorial so the
                    // tutorial stands out from the grid behind it.
                    spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(0, 0), new Rectangle(0, 0, Game1.screenWidth, Game1.screenWidth), new Color(Color.White, (byte)bgOpacity), 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                    spriteBatch.Draw(tex.getTex("milestone-tutorial"), new Vector2(remaining.X + 486 * sizeMod.X, remaining.Y + 284 * sizeMod.Y), new Rectangle(0, 0, 740, 504), Color.White, 0f, new Vector2(0, 0), new Vector2(sizeMod.X, sizeMod.Y), SpriteEffects.None, 0);
                }
            }
            else
            {
                // The body is filled 10 pixels taller than height, then framed by 10-pixel black
                // strips: top, bottom (at height + 10 and 10 pixels wider), left and right.
                spriteBatch.Draw(tex.getTex("baseTexture"), position, new Rectangle(0, 0, (int)width, (int)height + 10), Color.White, 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y), new Rectangle(0, 0, (int)width, 10), Color.Black, 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y + height+10), new Rectangle(0, 0, (int)width+10, 10), Color.Black, 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y), new Rectangle(0, 0, 10, (int)height + 10), Color.Black, 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X + width, position.Y), new Rectangle(0, 0, 10, (int)height + 10), Color.Black, 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                if (!confirm)
                {
                    // A 5-pixel rule separates the title from the two options.
                    spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y + 50), new Rectangle(0, 0, (int)width, 5), Color.Black, 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                    spriteBatch.DrawString(fontList["Courier New 32 Bold"], "Start Menu", new Vector2((int)position.X + 34, (int)position.Y + 10), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                    // The highlighted item is drawn twice in bold, first in gray offset by 2
                    // pixels as a shadow and then in black. The other item uses the regular font
                    // at its own x offset.
                    if (selected == 0)
                    {
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Resume Game", new Vector2((int)position.X + 67 + 2, (int)position.Y + 62 + 2), Color.Gray, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Resume Game", new Vector2((int)position.X + 67, (int)position.Y + 62), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20"], "Main Menu", new Vector2((int)position.X + 88, (int)position.Y + 97), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Main Menu", new Vector2((int)position.X + 83 + 2, (int)position.Y + 97 + 2), Color.Gray, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Main Menu", new Vector2((int)position.X + 83, (int)position.Y + 97), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20"], "Resume Game", new Vector2((int)position.X + 75, (int)position.Y + 62), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    // In confirmation mode the two-line question replaces the title, and the
                    // divider moves down to 67 to make room.
                    spriteBatch.DrawString(fontList["Courier New 20"], "Lose any progress", new Vector2((int)position.X + 34, (int)position.Y + 10), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                    spriteBatch.DrawString(fontList["Courier New 20"], "on this mission?", new Vector2((int)position.X + 40, (int)position.Y + 37), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                    spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y + 67), new Rectangle(0, 0, (int)width, 5), Color.Black, 0f, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                    if (selected == 0)
                    {
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "No", new Vector2((int)position.X + 134 + 2, (int)position.Y + 70 + 2), Color.Gray, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "No", new Vector2((int)position.X + 134, (int)position.Y + 70), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20"], "Yes", new Vector2((int)position.X + 127, (int)position.Y + 104), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Yes", new Vector2((int)position.X + 126 + 2, (int)position.Y + 104 + 2), Color.Gray, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20 Bold"], "Yes", new Vector2((int)position.X + 126, (int)position.Y + 104), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(fontList["Courier New 20"], "No", new Vector2((int)position.X + 135, (int)position.Y + 70), Color.Black, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);
                    }
                }
            }
        }
    }
}
