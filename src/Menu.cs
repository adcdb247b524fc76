/*
 * Runs the title menu and its mission-select overlay as static state shared by input handlers, a
 * per-frame Update and Draw. Init scales a 1680x1050 layout to the screen and fills two parallel
 * lists that pair mission titles with the mission numbers passed to MissionControl.Initialize.
 * moveSelected, aButton and bButton change the highlighted option or the chosen mission. Update
 * advances the timers, the reveal animations and the fades, and Draw renders whatever state
 * results. Init must run before aButton or Draw, because both index the lists it fills. Starting a
 * mission sets startFadeOut, which blocks input until overallOpacity reaches zero and Visible
 * turns false.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Hypno
{
    public static class Menu
    {
        #region Variables
        /// <summary>
        /// Screen-pixel margins that center the scaled layout on the axis that has room to spare;
        /// the other axis keeps 0.
        /// </summary>
        static float screenHeightOffset = 0;
        static float screenWidthOffset = 0;
        /// <summary>
        /// After Init, both ratios hold the smaller of the two, so the layout scales uniformly
        /// without being stretched.
        /// </summary>
        static float screenWidthRatio;
        static float screenHeightRatio;

        //Menu props
        public static bool Visible = true;
        /// <summary>
        /// When false, Continue is drawn greyed and moveSelected and Update keep the highlight off
        /// it.
        /// </summary>
        public static bool canContinue = true;
        public static int selected = 0; // 0 = Continue, 1 = New Game, 2 = Mission Select
        /// <summary>
        /// Width in texture pixels of the highlight sprite revealed so far; each accepted move
        /// resets it to 0 so the highlight wipes in again.
        /// </summary>
        static float selectedAnimX = 0;
        /// <summary>
        /// Milliseconds since the last accepted move; moveSelected ignores input until it passes
        /// 300, which acts as a repeat delay.
        /// </summary>
        static float menuTimer = 0;

        //Mission Select props
        static bool missionSelect = false;
        /// <summary>
        /// Revealed width of the mission-select header highlight, which grows toward the header's
        /// 749-pixel width.
        /// </summary>
        static float missionAnimX = 0;
        /// <summary>
        /// missionList and missionNums are parallel: index i pairs a title with its mission number,
        /// and the numbers are not consecutive.
        /// </summary>
        static List<string> missionList = new List<string>();
        static List<int> missionNums = new List<int>();
        /// <summary>
        /// An index into missionList and missionNums that marks the furthest unlocked entry, not a
        /// mission number.
        /// </summary>
        public static int curMission = 0;
        /// <summary>
        /// The index shown in mission select, kept within 0..curMission by moveSelected.
        /// </summary>
        static int selectedMission;

        /// <summary>
        /// Alpha of the darkening layer drawn over the menu while mission select is open.
        /// </summary>
        static float bgOpacity = 0;
        /// <summary>
        /// Alpha of the whole menu, cast to byte in Draw; it stays at 255 until a mission is
        /// launched.
        /// </summary>
        static float overallOpacity = 255;

        public static bool startFadeOut = false;

        /// <summary>
        /// Raised by Draw on the frame after New Game is chosen; nothing in this class lowers it.
        /// </summary>
        public static bool playIntro = false;
        public static bool resetField = false;
        /// <summary>
        /// Until this is true, Draw shows only the background and the menufront2 art, with no
        /// options.
        /// </summary>
        public static bool hasPressedA = false;
        #endregion

        public static void Init()
        {
            // Example at 1920x1080: the ratios are about 1.143 and 1.029. Width is larger, so the
            // offset is 840 * 0.114 = 96 and the width ratio drops to 1.029, which centers a
            // 1728-pixel-wide layout.
            screenWidthRatio = (Game1.screenWidth / 1680f);
            screenHeightRatio = (Game1.screenHeight / 1050f);
            if (screenWidthRatio > screenHeightRatio)
            {
                screenWidthOffset = 840f * (Math.Abs(screenHeightRatio - screenWidthRatio));
                screenWidthRatio = screenHeightRatio;
            }
            // After the first branch both ratios are equal, so at most one of the two branches
            // runs.
            if (screenHeightRatio > screenWidthRatio)
            {
                screenHeightOffset = 525f * (Math.Abs(screenHeightRatio - screenWidthRatio));
                screenHeightRatio = screenWidthRatio;
            }

            // Start on New Game when there is nothing to continue.
            if (canContinue) selected = 0;
            else selected = 1;

            // Each call appends entries, so the lists assume Init runs once. The seventh entry
            // maps to mission 27 rather than continuing the sequence; setCurMission and
            // checkDistraction both special-case indexes 6 and 7 because of it.
            missionList.Add("1. First Things First");
            missionNums.Add(0);
            missionList.Add("2. Drinking Games");
            missionNums.Add(1);
            missionList.Add("3. Outdoor Fun");
            missionNums.Add(2);
            missionList.Add("4. Killing the Killer");
            missionNums.Add(3);
            missionList.Add("5. Lab Safety");
            missionNums.Add(5);
            missionList.Add("6. Photo Shoot");
            missionNums.Add(7);
            missionList.Add("7. Distraction");
            missionNums.Add(27);
            missionList.Add("8. The Eyes");
            missionNums.Add(9);
            missionList.Add("9. Office Feudalism");
            missionNums.Add(11);
            missionList.Add("10. Interrogation");
            missionNums.Add(13);
            missionList.Add("11. The Toxin");
            missionNums.Add(15);
            missionList.Add("12. Persuasion");
            missionNums.Add(17);
            missionList.Add("13. The Twins");
            missionNums.Add(19);
            missionList.Add("14. The Formula");
            missionNums.Add(21);
            missionList.Add("15. Back to the Basics");
            missionNums.Add(23);
            missionList.Add("16. Stephanie");
            missionNums.Add(25);
            missionList.Add("17. Mine Eyes");
            missionNums.Add(26);

            
            // curMission must already hold the saved index for mission select to open on it.
            selectedMission = curMission;
        }

        /// <summary>
        /// Puts the menu back in its opening state, clears mission and tutorial progress, and
        /// raises resetField.
        /// </summary>
        public static void reset()
        {
            startFadeOut = false;
            overallOpacity = 255;
            selectedAnimX = 0;
            selected = 0;
            missionSelect = false;
            selectedMission = 0;
            resetField = true;
            MissionControl.ResetAll();
            Tutorials.ResetAll();
            // Keeps Draw from raising playIntro for a New Game that was chosen before the reset.
            cueIntro = false;
        }

        public static void moveSelected(float x, float y)
        {
            // Input is ignored once a mission launch has started the fade.
            if (startFadeOut) return;
            // Each accepted step sets menuTimer to 0, so holding a direction steps at most once
            // every 300 ms of Update time.
            if (menuTimer > 300)
            {
                if (missionSelect) 
                {
                    // In mission select, negative x moves to a later entry and positive x to an
                    // earlier one, within 0..curMission.
                    if (x < 0)
                    {
                        if (selectedMission < curMission)
                        {
                            selectedMission += 1;
                            menuTimer = 0;
                        }
                    }
                    if (x > 0)
                    {
                        if (selectedMission > 0)
                        {
                            selectedMission -= 1;
                            menuTimer = 0;
                        }
                    }
                }
                else
                {
                    // Positive y moves down the list (0 to 1 to 2); negative y moves up.
                    if (y > 0)
                    {
                        if (selected < 2)
                        {
                            // Without a save and outside trial mode, Mission Select is greyed, so
                            // moving down from New Game is refused. In trial mode the third slot
                            // is Upgrade and stays reachable.
                            if (selected == 1 && (!canContinue && !Guide.IsTrialMode)) return;
                            selected += 1;
                            selectedAnimX = 0;
                            menuTimer = 0;
                        }
                    }
                    if (y < 0)
                    {
                        if (selected > 0)
                        {
                            // Without a save, Continue is greyed, so moving up from New Game is
                            // refused.
                            if (selected == 1 && !canContinue) return;
                            selected -= 1;
                            selectedAnimX = 0;
                            menuTimer = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only for mission numbers that appear in the list, so only those missions can be
        /// stored as progress.
        /// </summary>
        public static bool saveableMission(int missionNum)
        {
            return missionNums.Contains(missionNum);
        }

        /// <summary>
        /// Maps a mission number to its list index. A number with no entry falls back to the
        /// nearest lower listed number through recursion. For example, 4 becomes 3 at index 3, and
        /// 8 becomes 7 at index 5. The search only ends on a match, so callers need a number of at
        /// least 0.
        /// </summary>
        public static void setCurMission(int missionNum)
        {
            bool foundMission = false;
            for (int i = 0; i < missionNums.Count; i++)
            {
                if (missionNums[i] == missionNum)
                {
                    curMission = i;
                    foundMission = true;
                }
            }
            if (!foundMission) setCurMission(missionNum - 1);

            // Mission 27 sits at index 6 and is lifted to 7 here; checkDistraction lowers it back
            // while that mission is unfinished.
            if (curMission == 6) curMission = 7;
        }

        /// <summary>
        /// Started and restarted by Update, and stopped when a mission launches.
        /// </summary>
        public static Cue menuMusic = null;
        /// <summary>
        /// Set by choosing New Game; Draw consumes it on the next frame.
        /// </summary>
        private static bool cueIntro = false;

        public static void aButton()
        {
            if (startFadeOut) return;

            // Continue launches the mission mapped from the saved index.
            if (selected == 0)
            {
                MissionControl.Initialize(missionNums[curMission]);
                startFadeOut = true;
                if (menuMusic != null)
                    Sound.Stop(menuMusic);
            }
            // New Game always starts mission 0 and asks Draw to cue the intro.
            if (selected == 1)
            {
                MissionControl.Initialize(0);
                startFadeOut = true;
                cueIntro = true;
                Sound.Stop(menuMusic);
            }
            // This test comes before the one that opens mission select, so the press that opens
            // the overlay cannot also launch a mission.
            if (selected == 2 && missionSelect)
            {
                MissionControl.Initialize(missionNums[selectedMission]);
                startFadeOut = true;
                if (menuMusic != null)
                    Sound.Stop(menuMusic);
            }
            if (selected == 2 && !missionSelect)
            {
                // In trial mode the third slot is Upgrade. If ShowMarketplace throws, rumble is
                // cleared and a sign-in prompt is shown, unless the guide is already open.
                if (Guide.IsTrialMode)
                {
                    try
                    {
                        Guide.ShowMarketplace(Game1.playerIndex);
                    }
                    catch
                    {
                        if (!Guide.IsVisible)
                        {
                            Rumble.clearRumble();
                            Guide.ShowSignIn(1, false);
                        }
                    }
                }
                else
                {
                    // Opening the overlay restarts its reveal and fade-in and starts on the
                    // furthest unlocked entry.
                    missionSelect = true;
                    missionAnimX = 0;
                    bgOpacity = 0;
                    selectedMission = curMission;
                }
            }
        }

        public static void bButton()
        {
            if (missionSelect)
            {
                // Only closes the overlay; Update then fades bgOpacity back to 0.
                missionSelect = false;
            }
        }

        public static void Update(GameTime gameTime)
        {
            // Starts the menu track the first time the menu is visible, and restarts it whenever
            // it finishes so it loops until a launch begins.
            if (menuMusic == null && Visible) menuMusic = Sound.Play("Epic Unease");
            if (Visible && menuMusic.IsStopped && !startFadeOut) menuMusic = Sound.Play("Epic Unease");
            // Moves the highlight off a greyed Mission Select, for example after canContinue
            // changes.
            if (!canContinue && !Guide.IsTrialMode && selected == 2)
            {
                selected = 1;
            }
            // Uses only the Milliseconds component of the elapsed time, so every rate below is in
            // units per millisecond.
            menuTimer += gameTime.ElapsedGameTime.Milliseconds;
            float timeElapsed = gameTime.ElapsedGameTime.Milliseconds;
            // At 1.2 per ms, the 817-pixel reveal takes about 681 ms. The value can overshoot by
            // one frame's step.
            if (selectedAnimX < 817)
            {
                selectedAnimX = selectedAnimX + (1.2f * timeElapsed);
            }
            // At 1.6 per ms, the 749-pixel header reveal takes about 468 ms.
            if (missionSelect && missionAnimX < 749)
            {
                missionAnimX = missionAnimX + (1.6f * timeElapsed);
            }
            // At 0.8 per ms, the darkening layer reaches 220 in about 275 ms.
            if (missionSelect && bgOpacity < 220)
            {
                bgOpacity = bgOpacity + (.8f * timeElapsed);
            }
            if (!missionSelect && bgOpacity > 0)
            {
                bgOpacity = bgOpacity - (.8f * timeElapsed);
                // Clamped so the byte cast in Draw never sees a negative value.
                if (bgOpacity < 0) bgOpacity = 0;
            }
            if (startFadeOut && overallOpacity > 0)
            {
                // At 0.2 per ms, the fade from 255 takes 1275 ms. The clamp to 0 is what lets the
                // equality test below hide the menu.
                overallOpacity = overallOpacity - (.2f * timeElapsed);
                if (overallOpacity < 0) overallOpacity = 0;

                if (overallOpacity == 0)
                {
                    Visible = false;
                }
            }
        }

        public static void Draw(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList)
        {
            // On the frame after New Game, only a black layer is drawn. playIntro is raised and
            // the menu is skipped for that frame.
            if (cueIntro)
            {
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(0, 0), new Rectangle(0, 0, Game1.screenWidth, Game1.screenWidth), Color.Black, 0, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                playIntro = true;
                cueIntro = false;
            }
            else
            {
                // MENU
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(0, 0), new Rectangle(0, 0, Game1.screenWidth, Game1.screenWidth), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);
                // Chooses the full menu art once A has been pressed, and the splash art before
                // that.
                if (hasPressedA)
                    spriteBatch.Draw(tex.getTex("menufront"), new Vector2(screenWidthOffset, screenHeightOffset), new Rectangle(0, 0, 1680, 1050), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(tex.getTex("menufront2"), new Vector2(screenWidthOffset, screenHeightOffset), new Rectangle(0, 0, 1680, 1050), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                if (!hasPressedA) return;

                // MENU // LEFT TEXT
                if (canContinue)
                {
                    // Positions are design coordinates multiplied by the ratio, plus the offset.
                    // The highlight sprite is drawn first, cropped to selectedAnimX, and the plain
                    // label is drawn over it.
                    if (selected == 0) spriteBatch.Draw(tex.getTex("menucontinue-s"), new Vector2(screenWidthOffset + (560 * screenWidthRatio), screenHeightOffset + (650 * screenHeightRatio)), new Rectangle(0, 0, (int)selectedAnimX, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    spriteBatch.Draw(tex.getTex("menucontinue"), new Vector2(screenWidthOffset + (560 * screenWidthRatio), screenHeightOffset + (650 * screenHeightRatio)), new Rectangle(0, 0, 578, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    if (selected == 2) spriteBatch.Draw(tex.getTex("missionselect-s"), new Vector2(screenWidthOffset + (465 * screenWidthRatio), screenHeightOffset + (830 * screenHeightRatio)), new Rectangle(0, 0, (int)selectedAnimX, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    spriteBatch.Draw(tex.getTex("missionselect"), new Vector2(screenWidthOffset + (465 * screenWidthRatio), screenHeightOffset + (830 * screenHeightRatio)), new Rectangle(0, 0, 817, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                }
                else
                {
                    // Without a save, the third slot shows Upgrade in trial mode and a greyed
                    // Mission Select otherwise, and Continue is drawn greyed.
                    if (Guide.IsTrialMode)
                    {
                        if (selected == 2) spriteBatch.Draw(tex.getTex("upgrade-s"), new Vector2(screenWidthOffset + (465 * screenWidthRatio), screenHeightOffset + (830 * screenHeightRatio)), new Rectangle(0, 0, (int)selectedAnimX, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                        spriteBatch.Draw(tex.getTex("upgrade"), new Vector2(screenWidthOffset + (465 * screenWidthRatio), screenHeightOffset + (830 * screenHeightRatio)), new Rectangle(0, 0, 817, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.Draw(tex.getTex("missionselect-g"), new Vector2(screenWidthOffset + (465 * screenWidthRatio), screenHeightOffset + (830 * screenHeightRatio)), new Rectangle(0, 0, 817, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    }
                    spriteBatch.Draw(tex.getTex("menucontinue-g"), new Vector2(screenWidthOffset + (560 * screenWidthRatio), screenHeightOffset + (650 * screenHeightRatio)), new Rectangle(0, 0, 578, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                }
                // New Game is drawn in every state.
                if (selected == 1) spriteBatch.Draw(tex.getTex("menunewgame-s"), new Vector2(screenWidthOffset + (560 * screenWidthRatio), screenHeightOffset + (750 * screenHeightRatio)), new Rectangle(0, 0, (int)selectedAnimX, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("menunewgame"), new Vector2(screenWidthOffset + (560 * screenWidthRatio), screenHeightOffset + (750 * screenHeightRatio)), new Rectangle(0, 0, 578, 82), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);

                // MENU // BACKGROUND FADE
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(0, 0), new Rectangle(0, 0, Game1.screenWidth, Game1.screenWidth), new Color(Color.White, (byte)bgOpacity), 0, new Vector2(0, 0), new Vector2(1f, 1f), SpriteEffects.None, 0);

                // MISSION SELECT
                if (missionSelect)
                {
                    // The overlay is laid out from design point (490, 300): a 749x134 header, and
                    // below it left and right panels 371 and 378 wide that together match the
                    // header.
                    Vector2 midPoint = new Vector2(490, 300);
                    spriteBatch.Draw(tex.getTex("menums-top"), new Vector2(screenWidthOffset + (midPoint.X * screenWidthRatio), screenHeightOffset + (midPoint.Y * screenHeightRatio)), new Rectangle(0, 0, 749, 134), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    spriteBatch.Draw(tex.getTex("menums-top-s"), new Vector2(screenWidthOffset + (midPoint.X * screenWidthRatio), screenHeightOffset + (midPoint.Y * screenHeightRatio)), new Rectangle(0, 0, (int)missionAnimX, 134), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    // The left panel is lit when an earlier entry exists.
                    if (selectedMission > 0)
                    {
                        spriteBatch.Draw(tex.getTex("menums-l-s"), new Vector2(screenWidthOffset + (midPoint.X * screenWidthRatio), screenHeightOffset + ((midPoint.Y + 134) * screenHeightRatio)), new Rectangle(0, 0, 371, 246), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.Draw(tex.getTex("menums-l"), new Vector2(screenWidthOffset + (midPoint.X * screenWidthRatio), screenHeightOffset + ((midPoint.Y + 134) * screenHeightRatio)), new Rectangle(0, 0, 371, 246), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    }
                    // The right panel is lit when a later unlocked entry exists.
                    if (selectedMission < curMission)
                    {
                        spriteBatch.Draw(tex.getTex("menums-r-s"), new Vector2(screenWidthOffset + ((midPoint.X + 371) * screenWidthRatio), screenHeightOffset + ((midPoint.Y + 134) * screenHeightRatio)), new Rectangle(0, 0, 378, 246), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.Draw(tex.getTex("menums-r"), new Vector2(screenWidthOffset + ((midPoint.X + 371) * screenWidthRatio), screenHeightOffset + ((midPoint.Y + 134) * screenHeightRatio)), new Rectangle(0, 0, 378, 246), new Color(Color.White, (byte)overallOpacity), 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                    }
                    string msName = missionList[selectedMission];
                    // The title is roughly centered by shifting it 8.8 design pixels left per
                    // character from x 810. For example, "3. Outdoor Fun" has 14 characters, so it
                    // shifts 123.2 to x 686.8 before scaling. The result is truncated to whole
                    // pixels.
                    spriteBatch.DrawString(fontList["Courier New 32 Bold"], msName, new Vector2((int)(screenWidthOffset + ((midPoint.X + 320 - (msName.Length * 8.8f)) * screenWidthRatio)), (int)(screenHeightOffset + ((midPoint.Y + 200) * screenHeightRatio))), Color.Black, 0, new Vector2(0, 0), new Vector2(screenWidthRatio, screenHeightRatio), SpriteEffects.None, 0);
                }
            }
        }

        public static void checkDistraction()
        {
            // Undoes the lift in setCurMission: while the mission-27 entry is unfinished, progress
            // stays on index 6.
            if (curMission == 7 && !MissionControl.completedDistraction)
            {
                curMission = 6;
            }
        }
        public static System.Globalization.CultureInfo USA = new System.Globalization.CultureInfo("en-US");
    }
}
