/*
 * Drives missions through the GameHarness and checks the conversation boxes and the mission HUD.
 * It tests that A advances dialogue one line at a time, that the camera follows the person a line
 * names, and that the HUD lists open objectives and a countdown. Box text is read through
 * GameHarness.get from each MsgBox's finalLines, falling back to lines, so a box that is still
 * typing is judged by its finished text. Each test starts its own mission with startMission.
 * tapUntil bounds every wait, so a stuck conversation fails an assertion instead of looping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Hypno.Tests
{
    /// <summary>
    /// xUnit puts these tests in the "game" collection, so they run one at a time with the other
    /// classes in that collection and share the GameHarness passed to the constructor.
    /// </summary>
    [Collection("game")]
    public class CinemaTests
    {
        readonly GameHarness h;

        public CinemaTests(GameHarness h) { this.h = h; }

        // What a box shows once its animation is over.
        static List<string> shown(MsgBox b) { return GameHarness.get<List<string>>(b, "finalLines") ?? GameHarness.get<List<string>>(b, "lines"); }
        /// <summary>
        /// Empty strings are dropped so that blank spacer rows in the mission box are not counted
        /// as objectives; hudListsOpenObjectives depends on this when it counts two rows.
        /// </summary>
        static IEnumerable<string> hud() { return shown(MissionControl.missionBox).Where(l => l != ""); }
        static float width(MsgBox b) { return GameHarness.get<float>(b, "width"); }
        DrawingField playField { get { return h.get<DrawingField>("field"); } }
        Person cameraTarget { get { return GameHarness.get<Person>(playField, "cameraTarget"); } }

        /// <summary>
        /// cond is checked before each tap, so the loop taps at most max times (60 by default) and
        /// not at all if cond already holds; the final Assert turns a timeout into a failure rather
        /// than letting the test continue on stale state.
        /// </summary>
        void tapUntil(Func<bool> cond, int max = 60)
        {
            for (int i = 0; i < max && !cond(); i++) h.tap(Pad.A);
            Assert.True(cond());
        }

        // The four boxes of the current line, in half-screen units (the HUD boxes draw at twice their position).
        void assertLaidOut()
        {
            MsgBox box = MissionControl.dialogBox, name = MissionControl.dialogName, face = MissionControl.dialogPortrait, a = MissionControl.dialogAffirm;
            SpriteFont font = playField.fontList[box.font];
            string[] rows = shown(box)[0].Split('\n');
            float right = box.position.X + width(box), bottom = box.position.Y + box.height;
            Assert.True(right <= Game1.screenWidth / 2 && bottom <= Game1.screenHeight / 2, "on screen");
            // The widest row is estimated as its character count times the width of "M", halved to
            // half-screen units, plus a 10-unit margin; e.g. a 40-letter row in a font whose M
            // measures 20 needs 10 + 400 = 410 units between the box's left edge and the A prompt.
            Assert.True(10 + rows.Max(r => r.Length) * font.MeasureString("M").X / 2 <= a.position.X - box.position.X, "wrapped left of the A prompt");
            // Each row takes half of the font's LineSpacing, plus 5 units of padding; e.g. three
            // rows at LineSpacing 30 need 5 + 45 = 50.
            Assert.True(5 + rows.Length * font.LineSpacing / 2f <= box.height, "rows inside the box");
            Assert.True(name.position.Y + name.height <= box.position.Y && face.position.X + width(face) <= box.position.X, "name above, portrait left");
            Assert.True(a.position.X + width(a) <= right && a.position.Y + a.height <= bottom && a.visible);
        }

        [Fact]
        public void conversationAdvancesWithA()
        {
            Mission m = h.startMission(0);
            var from = m.missionPeople[0].getPosition();
            // Steps ten frames at a time, at most 60 times, until the dialog box appears; the
            // position check after it shows that the stranger moved before speaking.
            for (int i = 0; i < 60 && !MissionControl.dialogBox.visible; i++) h.step(10, true); // the stranger walks up
            Assert.NotEqual(from, m.missionPeople[0].getPosition());
            Cinematic talk = MissionControl.curCinema;
            Assert.True(MissionControl.dialogBox.isAnimating());
            h.tap(Pad.A); // finishes the typing, stays on the line
            Assert.False(MissionControl.dialogBox.isAnimating());
            // lines holds the text typed so far; after one tap it already equals the whole line
            // with its trailing newline, which shows that the tap finished the typing.
            Assert.Equal(new[] { "Hello, Lydia.\n" }, GameHarness.get<List<string>>(MissionControl.dialogBox, "lines"));
            var said = new List<string>();
            // Records name plus portrait for each line, then taps until the text changes or the
            // talk ends; the cap of 10 ends the loop even if done never turns true.
            while (!talk.done && said.Count < 10)
            {
                assertLaidOut();
                Assert.Equal("#@abutton", shown(MissionControl.dialogAffirm)[0]);
                said.Add(shown(MissionControl.dialogName)[0] + shown(MissionControl.dialogPortrait)[0]);
                string line = shown(MissionControl.dialogBox)[0];
                tapUntil(() => talk.done || shown(MissionControl.dialogBox)[0] != line);
            }
            Assert.Equal(new[] { "Stranger#@passerby", "Lydia#@lydia", "Stranger#@passerby", "Stranger#@passerby", "Lydia#@lydia" }, said);
            Assert.True(playField.playingCinematic); // the mission script ends it
            Assert.False(MissionControl.dialogBox.visible || MissionControl.dialogName.visible || MissionControl.dialogPortrait.visible || MissionControl.dialogAffirm.visible);

            // A pressed in the frame the script puts up the next conversation (the phone rings after 6 s) does not skip its first line.
            h.step(2);
            // Setting m.timer to 6000 makes the script put up the phone conversation on the next
            // frame, which is the same frame the A tap lands in.
            h.run(() => m.timer = 6000);
            h.tap(Pad.A);
            // The new conversation still holds all 7 follow entries and shows its first speaker,
            // so the tap did not use up a line.
            Assert.Equal(7, MissionControl.curCinema.follow.Count);
            Assert.Equal("Cell Phone", shown(MissionControl.dialogName)[0]);

            // A conversation created empty is not done before its lines come; a long line wraps.
            h.run(() => MissionControl.curCinema = talk = new Cinematic(0));
            // Two taps on the empty conversation must neither finish it nor open the box.
            h.tap(Pad.A); h.tap(Pad.A);
            Assert.False(talk.done || MissionControl.dialogBox.visible);
            // A 54-character sentence repeated 5 times makes 270 characters, enough to need more
            // than two rows.
            string longLine = string.Concat(Enumerable.Repeat("You can't kill me over the phone and we both know it. ", 5));
            h.run(() => talk.addLine(longLine, "Caller", "cellphone"));
            h.step(2);
            Assert.True(shown(MissionControl.dialogBox)[0].Split('\n').Length > 2);
            assertLaidOut();

            // A box of several lines types them one after the other, a letter each 25 ms.
            List<string> typed = h.run(() =>
            {
                MsgBox box = new MsgBox(Vector2.Zero, 100);
                box.addLine("ab", 15, false);
                box.addLine("cd", 15, false);
                box.addAnimation("scrolltxt");
                var seen = new List<string>();
                TimeSpan t = TimeSpan.Zero, frame = TimeSpan.FromMilliseconds(30);
                for (int i = 0; i < 5; i++)
                {
                    // Each update advances 30 ms. The expected trace shows one new letter per
                    // frame, and an empty second entry as soon as the first line is complete; the
                    // fifth frame changes nothing because typing has finished.
                    box.update(new GameTime(t += frame, frame));
                    seen.Add(string.Join("|", GameHarness.get<List<string>>(box, "lines")));
                }
                Assert.False(box.isAnimating());
                return seen;
            });
            Assert.Equal(new[] { "a", "ab|", "ab|c", "ab|cd", "ab|cd" }, typed);
        }

        [Fact]
        public void lineFollowsMissionPerson()
        {
            // Mission 10 starts with no camera target, so the target checked later comes from a
            // dialogue line.
            Mission m = h.startMission(10);
            Assert.Null(cameraTarget);
            // Taps until the next line's follow entry is 5, the index into missionPeople checked
            // below; tapping on to -1 clears the target again.
            tapUntil(() => MissionControl.curCinema.followPeek() == 5); // "...Sonya Calis. You'll find her..."
            Assert.Equal("Sonya Calis", cameraTarget.getName());
            Assert.Same(m.missionPeople[5], cameraTarget);
            assertLaidOut();
            tapUntil(() => MissionControl.curCinema.followPeek() == -1);
            Assert.Null(cameraTarget); // handed back to Lydia
        }

        [Fact]
        public void hudListsOpenObjectives()
        {
            h.startMission(2); // Outdoor Fun, assigned at once
            h.step(2);
            Assert.True(MissionControl.missionBox.visible);
            Assert.Equal(new[] { "Outdoor Fun", "Cause 2 deaths using a knife", "Cause 2 deaths using a bat" }, hud());
            // Branding two people to die by knife is expected to meet the knife objective of two
            // deaths.
            h.brandToDie(2, "wKnife");
            // Waits up to 60 steps for the knife objective to leave the HUD, which leaves the
            // title and one objective.
            Assert.True(h.stepUntil(() => hud().Count() == 2, 60));
            Assert.Equal(new[] { "Outdoor Fun", "Cause 2 deaths using a bat" }, hud());
        }

        [Fact]
        public void hudShowsCountdown()
        {
            Mission m = h.startMission(10);
            // The 100-tap allowance covers both of mission 10's conversations before phase 3
            // starts the countdown.
            tapUntil(() => m.phase == 3, 100); // both conversations
            h.step(60, true);
            string[] lines = hud().ToArray();
            Assert.Equal(3, lines.Length);
            Assert.Equal(new[] { "The Eyes", "Kill Sonya Calis." }, lines.Take(2));
            // The pattern accepts any time from 4:50 to 4:59, which allows for the frames already
            // spent since the countdown began.
            Assert.Matches(@"^Time until courier leaves: 4:5\d$", lines[2]);
            h.step(60, true);
            // Another 60 steps must change the countdown text.
            Assert.NotEqual(lines[2], hud().Last());
        }
    }
}
