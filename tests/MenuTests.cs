/*
 * Drives the shared game through its menus and cutscenes with the virtual pad, and checks menu
 * statics, queued cutscene shots and subtitles, active audio cues and sampled screenshot pixels.
 * Each test reaches its starting point through toMenu or the harness's startMission. It then taps
 * buttons, holds sticks and steps frames, mostly with draws skipped to save time. One game and its
 * statics live for the whole run, so tests that switch trial mode off or flag an exit put it back
 * in a finally block, and later tests see the default state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hypno.Tests
{
    /// <summary>
    /// Joining the game collection makes xUnit hand every test here the one GameHarness instance
    /// and run them one after another.
    /// </summary>
    [Collection("game")]
    public class MenuTests
    {
        readonly GameHarness h;

        public MenuTests(GameHarness h) { this.h = h; }

        DrawingField field() { return h.get<DrawingField>("field"); }
        MovieCinema cinema() { return h.get<MovieCinema>("LydiaCinema"); }
        Cue music() { return h.get<Cue>("cinematicMusic"); }
        /// <summary>
        /// Peek reads the head of each queue without removing it, so these helpers never advance
        /// the cutscene themselves.
        /// </summary>
        string shot() { return GameHarness.get<Queue<string>>(cinema(), "images").Peek(); }
        string subtitle() { return GameHarness.get<Queue<string>>(cinema(), "lines").Peek(); }

        // Back at the main menu the way the pause menu's quit leaves it, pad already claimed.
        void toMenu()
        {
            // startMission first clears buttons, sticks and menu statics. Entering mission 0 and
            // then resetting the menu therefore gives the same starting menu whatever the previous
            // test left.
            h.startMission(0);
            h.run(() => { Menu.Visible = true; Menu.reset(); });
            // Three frames, with only the last one drawn, let the reset menu update before the
            // first test input arrives.
            h.step(3, true);
        }

        /// <summary>
        /// Holds the left stick for the given number of frames, then centres it and steps once more
        /// so the release is seen before the next input. For example, stick(0, -1, 40) holds down
        /// for 40 frames and takes 41 in all.
        /// </summary>
        void stick(float x, float y, int frames)
        {
            h.leftStick(x, y);
            h.step(frames, true);
            h.leftStick(0, 0);
            h.step(1, true);
        }

        // Placeholder pictures are flat colours: the screen pixel must be the picture's colour.
        void assertShows(Color[] screen, int x, int y, string texName)
        {
            // The screen array is row-major and 1280 wide, so the pixel at (640, 300) is index 300
            // * 1280 + 640 = 384640.
            Color seen = screen[y * 1280 + x], want = h.texColor(texName);
            Assert.True(GameHarness.near(seen, want), $"({x},{y}) {seen}, {texName} is {want}");
        }

        /// <summary>
        /// Reads the active cue list of the audio engine that Sound keeps in a static field, using
        /// the harness's reflection helper.
        /// </summary>
        static IList played() { return GameHarness.get<IList>(GameHarness.get<AudioEngine>(typeof(Sound), "engine"), "ActiveCues"); }

        // Each shot up to the last (Start ends it, as in the game) has its picture; the cues played since cuesBefore, music and phone ring aside.
        string throughShots(int cuesBefore)
        {
            h.run(() =>
            {
                // Checks the current shot's texture before each next(). The loop stops while the
                // last image is still queued, so the test can end the cutscene with Start itself.
                var images = GameHarness.get<Queue<string>>(cinema(), "images");
                for (; ; cinema().next())
                {
                    Assert.True(field().tex.getTex(shot()) != null, shot());
                    if (images.Count == 1) break;
                }
            });
            // Skips the cues that were already active when cuesBefore was counted, then drops the
            // music cues (names starting lydia_) and the ring. The effects of the shots are left,
            // separated by spaces.
            return string.Join(" ", played().Cast<Cue>().Skip(cuesBefore).Select(c => c.Name).Where(n => !n.StartsWith("lydia_") && n != "phonering"));
        }

        // A movie shows its subtitle in white letters at the bottom of the screen.
        static bool subtitleShows(Color[] screen)
        {
            // Skipping 640 rows of a 1280-wide, 720-high screen leaves the bottom 80 rows. More
            // than 200 near-white pixels there count as subtitle text.
            return screen.Skip(640 * 1280).Count(c => c.R > 230 && c.G > 230 && c.B > 230) > 200;
        }

        [Fact]
        public void menuMusicPlaysAndReplays()
        {
            toMenu();
            Cue first = Menu.menuMusic;
            Assert.Equal("Epic Unease", first.Name);
            Assert.False(first.IsStopped);
            h.run(() => Sound.Stop(first)); // the track ends
            h.step();
            // A different Cue object with the same name shows that the menu started the track
            // again after it stopped, instead of keeping the stopped cue.
            Assert.NotSame(first, Menu.menuMusic);
            Assert.Equal("Epic Unease", Menu.menuMusic.Name);
            Assert.False(Menu.menuMusic.IsStopped);
        }

        [Fact]
        public void upgradeInTrialStaysInTrial()
        {
            toMenu();
            // Forty frames of down are expected to land on item 2, and this is checked before A is
            // pressed.
            stick(0, -1, 40);
            Assert.Equal(2, Menu.selected);
            h.tap(Pad.A); // the marketplace
            // After 30 more frames the game must still be in trial mode and on the main menu, with
            // no fade-out and no mission select.
            h.step(30, true);
            Assert.True(Guide.IsTrialMode);
            Assert.True(Menu.Visible);
            Assert.False(Menu.startFadeOut);
            Assert.False(GameHarness.get<bool>(typeof(Menu), "missionSelect"));
        }

        [Fact]
        public void missionSelectInFullGame()
        {
            try
            {
                // Trial mode is a static of the shared Guide, so the finally block switches it
                // back on even when an assertion fails.
                h.run(() => Guide.SimulateTrialMode = false);
                toMenu();
                h.run(() => { Menu.canContinue = true; Menu.setCurMission(9); }); // as a save at "8. The Eyes" leaves it
                stick(0, -1, 40);
                Assert.Equal(2, Menu.selected);
                h.tap(Pad.A);
                Assert.True(GameHarness.get<bool>(typeof(Menu), "missionSelect"));
                Assert.Equal(7, GameHarness.get<int>(typeof(Menu), "selectedMission"));
                // B closes mission select, and A reopens it before the stick changes the choice.
                h.tap(Pad.B);
                Assert.False(GameHarness.get<bool>(typeof(Menu), "missionSelect"));
                h.tap(Pad.A);
                stick(-1, 0, 10); // back one: "7. Distraction"
                Assert.Equal(6, GameHarness.get<int>(typeof(Menu), "selectedMission"));
                h.tap(Pad.A);
                h.step(90, true);
                Assert.False(Menu.Visible);
                Assert.Equal(27, MissionControl.curMissions[0].myIndex);
            }
            finally { h.run(() => Guide.SimulateTrialMode = true); }
        }

        [Fact]
        public void newGamePlaysLydiaOne()
        {
            toMenu();
            h.tap(Pad.A);
            Assert.True(cinema().playing);
            // In trial mode the cutscene queue is one shot followed by two trial pictures,
            // compared in queue order.
            Assert.Equal(new[] { "lydia-1-16", "trial-1", "trial-2" }, GameHarness.get<Queue<string>>(cinema(), "images"));
            // 110 frames is about 1.8 s of game time before the screenshot, and only the last of
            // these frames is drawn.
            h.step(110, true);
            assertShows(h.screenshot(), 640, 300, "lydia-1-16");
            // Start ends the cutscene at once. Two frames later mission 0 must be running with its
            // base texture loaded.
            h.tap(Pad.Start);
            Assert.False(cinema().playing);
            h.step(2, true);
            Assert.False(Menu.Visible);
            Assert.Equal(0, MissionControl.curMissions[0].myIndex);
            Assert.NotNull(field().tex.getTex("baseTexture"));

            // A shot that only zooms reaches its end scale over the shot's time (1 s).
            float[] zoom = h.run(() =>
            {
                MovieCinema c = new MovieCinema();
                c.addLine("lydia-1-1", "", new Vector2(-100, 0), new Vector2(-100, 0), 1, 2, 1000, true, true);
                c.play();
                // Uses a separate cinema, not the game's, updated by hand in 50 ms frames. Frame
                // 10 is at 500 ms and stores into scales[10 / 20] = scales[0]. Frame 21 is at 1050
                // ms and stores into scales[21 / 20] = scales[1]. The first scale must fall within
                // 1.4 to 1.6, and the last, past the shot's end, must be exactly 2.
                var scales = new float[2];
                TimeSpan t = TimeSpan.Zero, frame = TimeSpan.FromMilliseconds(50);
                for (int i = 1; i <= 21; i++)
                {
                    c.Update(new GameTime(t += frame, frame));
                    if (i == 10 || i == 21) scales[i / 20] = GameHarness.get<float>(c, "scale");
                }
                return scales;
            });
            Assert.InRange(zoom[0], 1.4f, 1.6f);
            Assert.Equal(2f, zoom[1]);

            try
            {
                h.run(() => Guide.SimulateTrialMode = false);
                toMenu();
                stick(0, -1, 10); // New Game, below Continue if there is a save
                Assert.Equal(1, Menu.selected);
                // Counts the cues already active, so throughShots reports only the ones the intro
                // plays.
                int before = played().Count;
                h.tap(Pad.A);
                Assert.Equal("lydia_intro", music().Name);
                // 400 frames, about 6.7 s, bring the intro to its first story shot with its
                // subtitle.
                h.step(400, true);
                Assert.Equal("lydia-1-1", shot());
                Assert.Equal("My name is Lydia Wilson. I've been blind since I was eight.", subtitle().Replace('\n', ' ').TrimEnd());
                Color[] screen = h.screenshot();
                assertShows(screen, 640, 300, "lydia-1-1");
                Assert.True(subtitleShows(screen));
                Assert.Equal("crowd hanging bottle strangle hanging", throughShots(before));
                h.tap(Pad.Start);
                Assert.True(music().IsStopped);
                h.step(2, true);
                Assert.False(cinema().playing);
                Assert.Equal(0, MissionControl.curMissions[0].myIndex);
            }
            finally { h.run(() => Guide.SimulateTrialMode = true); }
        }

        [Fact]
        public void missionTwentyFivePlaysLydiaTwo()
        {
            Mission m = h.startMission(25);
            int before = played().Count;
            // Each try is a two-frame tap followed by 5 frames, up to 30 tries (210 frames), until
            // the phone conversation gives way to the cutscene.
            for (int i = 0; i < 30 && !cinema().playing; i++) { h.tap(Pad.A); h.step(5, true); } // Stephanie's call
            Assert.True(cinema().playing);
            Assert.Equal("lydia_middle", music().Name);
            Assert.StartsWith("Thinking about what to tell Stephanie,", subtitle());
            h.step(90, true);
            Color[] screen = h.screenshot();
            assertShows(screen, 640, 300, "lydia-2-1");
            Assert.True(subtitleShows(screen));
            Assert.Equal("cigarette needlecap knife breakingbottle", throughShots(before));
            h.tap(Pad.Start);
            Assert.False(cinema().playing);
            h.step(2, true);
            Assert.False(Menu.Visible);
            // After this cutscene the mission carries on at phase 1 instead of returning to the
            // menu.
            Assert.Equal(1, m.phase);
        }

        [Fact]
        public void missionTwentySixPlaysLydiaThreeThenMainMenu()
        {
            Mission m = h.startMission(26);
            h.run(() =>
            {
                // Near the end: every objective met, Stephanie and Carl gone indoors.
                while (m.getObjs().Count < 11) m.addObjective("custom", 1, "");
                for (int i = 3; i < 11; i++) m.getObjs()[i].done();
                m.phase = 7;
                m.missionPeople[32].indoors = m.missionPeople[34].indoors = true;
            });
            int before = played().Count;
            for (int i = 0; i < 30 && !cinema().playing; i++) { h.tap(Pad.A); h.step(5, true); } // her last call
            Assert.True(cinema().playing);
            Assert.Equal("lydia_ending", music().Name);
            h.step(90, true);
            assertShows(h.screenshot(), 640, 300, "lydia-3-1");
            Assert.Equal("gun_immd gun_immd gun_immd gun_immd gun_immd gun_immd needlecap knife phonering2", throughShots(before));
            h.tap(Pad.Start);
            // Ending this last cutscene with Start must return to the main menu with no mission
            // running and the cursor on item 1, New Game.
            h.step(3, true);
            Assert.True(Menu.Visible);
            Assert.Empty(MissionControl.curMissions);
            Assert.Equal(1, Menu.selected);

            h.tap(Pad.A); // New Game after the ending: the intro, then the first mission
            h.step(90, true);
            h.tap(Pad.Start);
            h.step(2, true);
            Assert.False(Menu.Visible);
            Assert.Equal(0, MissionControl.curMissions[0].myIndex);
        }

        [Fact]
        public void startPausesThenResumesOrQuits()
        {
            h.startMission(1);
            h.tap(Pad.Start);
            h.step(20, true);
            Assert.True(StartMenu.Visible);
            Assert.True(Game1.isPaused);
            Assert.Equal(Color.Black, h.screenshot()[305 * 1280 + 640]); // the box's frame
            h.tap(Pad.A); // Resume Game
            h.step(30, true);
            Assert.False(StartMenu.Visible);
            Assert.False(Game1.isPaused);

            h.tap(Pad.Start);
            h.step(20, true);
            stick(0, -1, 1); // Main Menu
            h.tap(Pad.A);
            h.step(20, true);
            Assert.True(GameHarness.get<bool>(typeof(StartMenu), "confirm"));
            h.tap(Pad.A); // No
            Assert.False(GameHarness.get<bool>(typeof(StartMenu), "confirm"));
            Assert.True(StartMenu.Visible);
            // Twenty frames of down before A reopen the confirm box, where one frame of down then
            // moves to Yes.
            stick(0, -1, 20);
            h.tap(Pad.A);
            h.step(20, true);
            stick(0, -1, 1); // Yes
            h.tap(Pad.A);
            h.step(70, true);
            Assert.True(Menu.Visible);
            Assert.Empty(MissionControl.curMissions);
            h.run(() => GameHarness.set(typeof(StartMenu), "fadingOut", false)); // its fade ends in the next mission, which startMission skips
        }

        [Fact]
        public void backShowsOverviewPages()
        {
            h.startMission(1);
            // Pause-menu statics outlive each test, so the page is set to 1 before Back opens the
            // overview.
            h.run(() => StartMenu.overviewPage = 1);
            h.tap(Pad.Back);
            h.step(20, true);
            Assert.True(StartMenu.showOverview);
            assertShows(h.screenshot(), 640, 360, "overview-1");
            h.tap(Pad.A);
            h.step(25, true);
            assertShows(h.screenshot(), 640, 360, "overview-2");
            // The two quick taps take two frames each and move through the next pages to page 4.
            // One more A after the last page closes the overview and unpauses the game.
            h.tap(Pad.A);
            h.tap(Pad.A);
            Assert.Equal(4, StartMenu.overviewPage);
            h.tap(Pad.A);
            h.step(20, true);
            Assert.False(StartMenu.Visible);
            Assert.False(Game1.isPaused);
        }

        [Fact]
        public void xShowsMilestones()
        {
            h.startMission(1);
            h.tap(Pad.X);
            h.step(20, true);
            Assert.True(StartMenu.showMilestones);
            Assert.True(Game1.isPaused);
            // The milestones picture is sampled at (100, 40), near the top-left corner, instead of
            // the centre.
            assertShows(h.screenshot(), 100, 40, "milestones");
            h.tap(Pad.X);
            h.step(20, true);
            Assert.False(StartMenu.Visible);
            Assert.False(Game1.isPaused);
        }

        [Fact]
        public void escapeQuits()
        {
            try
            {
                // Escape is written straight into the platform's key list, because the virtual pad
                // has no keyboard.
                h.key(Keys.Escape, true);
                h.step();
                Assert.True(h.get<bool>("_shouldExit"));
            }
            finally
            {
                // Clears both the key and the exit flag so that later tests on the shared game run
                // with neither set.
                h.key(Keys.Escape, false);
                h.run(() => GameHarness.set(h.game, "_shouldExit", false));
            }
        }
    }
}
