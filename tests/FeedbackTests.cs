/*
 * Plays missions through the GameHarness and checks what the game reports back: phone contacts and
 * calls that release held people, kill pictures, gunshot cues and rumble on a death, milestone
 * rules and announcements, tutorial boxes, mission alerts and tile rings. Tests that change static
 * progress take the action GameHarness.statics returns for Advancement, Player and StartMenu, and
 * run it in finally whatever the outcome. Sound is observed by counting the active cues of a given
 * name on the engine stored in Sound. Boxes are compared as their finished lines joined with "|".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Hypno.Tests
{
    // The phone, deaths, milestones, tutorials, alerts and rings: what the game tells the player.
    [Collection("game")]
    public class FeedbackTests
    {
        readonly GameHarness h;

        public FeedbackTests(GameHarness h) { this.h = h; }

        /// <summary>
        /// Read again on every use, so it gives the field of the mission started most recently.
        /// </summary>
        DrawingField field { get { return h.get<DrawingField>("field"); } }

        // Alive people in the open, well inside the screen.
        List<Person> onScreen()
        {
            DrawingField f = field;
            // Converts a person's tile position plus offset to screen pixels by subtracting the
            // camera and multiplying by the scale; the 200–1080 by 150–550 bounds keep picks away
            // from the screen edges.
            Func<Person, Vector2> at = p => (p.getTileInfo().Position + p.getPosition() - f.camera) * f.scale;
            return f.grid.SelectMany(t => t.getPop()).Where(p => p.alive && !p.indoors && !p.branded
                && at(p).X > 200 && at(p).X < 1080 && at(p).Y > 150 && at(p).Y < 550).ToList();
        }

        // Steps, pressing A through the talk, until cond holds.
        void talkUntil(Func<bool> cond)
        {
            // Up to 400 rounds. When a line is showing, A is held for 3 steps and then released;
            // every round also steps 3 frames, so time moves on when no one is talking.
            for (int i = 0; i < 400 && !cond(); i++)
            {
                if (MissionControl.dialogBox.visible) { h.press(Pad.A); h.step(3, true); h.release(Pad.A); }
                h.step(3, true);
            }
            Assert.True(cond());
        }

        static string text(MsgBox box)
        {
            List<string> lines = GameHarness.get<List<string>>(box, "finalLines") ?? GameHarness.get<List<string>>(box, "lines");
            return string.Join("|", lines);
        }

        static int cues(string name)
        {
            // Reads the engine object held by the Sound type, then its ActiveCues list, and counts
            // the cues with the given name. Tests compare a count taken before an event with one
            // taken after, so cues already playing do not matter.
            object engine = GameHarness.get<object>(typeof(Sound), "engine");
            return GameHarness.get<IList>(engine, "ActiveCues").Cast<Cue>().Count(c => c.Name == name);
        }

        void setEmotions(int depravity, int hatred, int rage, int anguish)
        {
            // Sets all four emotion levels and zeroes every death count and progress counter in
            // one call, so later deaths are counted from a known start.
            h.run(() =>
            {
                Player.depravity = depravity; Player.hatred = hatred; Player.rage = rage; Player.anguish = anguish;
                Advancement.consecutiveDeathCount = Advancement.consecutiveSuicideCount = Advancement.totalDeaths = Advancement.totalSuicides = 0;
                Advancement.depravityProgress = Advancement.hatredProgress = Advancement.rageProgress = Advancement.anguishProgress = 0;
            });
        }

        [Fact]
        public void cellphoneCallsAndReleasesHeld()
        {
            Mission m = h.startMission(3);
            Assert.Equal("Call Darius", m.makeString()[0]);
            h.step(30, true);
            DrawingField f = field;
            // Keeps one person per first name, so the two picks differ in first name and their
            // phone contacts can be told apart.
            List<Person> people = onScreen().GroupBy(p => p.getName().Split(' ')[0]).Select(g => g.First()).Take(2).ToList();
            foreach (Person p in people) // branded with Call, as the brand menu writes it
                h.run(() => p.brand(new List<string> { "wait hold", "goto Home" }, new List<string> { "wait#0" }, true));
            h.step(5, true);
            // Builds the name the phone lists: first name plus the surname's initial and a period,
            // e.g. Paul Jones becomes "Paul J.".
            string contact(Person p) { string[] n = p.getName().Split(' '); return n[0] + " " + n[1].Substring(0, 1) + "."; }
            bool held(Person p) { return GameHarness.get<string>(p, "wait") == "hold"; }
            void call() { h.tap(Pad.A); h.tap(Pad.A); h.step(); } // the contact, then Call
            Assert.True(people.All(held));

            h.tap(Pad.DPadUp);
            Assert.True(f.phone.Visible && f.paused);
            // The contacts put Darius first, then the two held people, with All Branded last.
            Assert.Equal(new[] { "Darius", contact(people[0]), contact(people[1]), "All Branded" }, GameHarness.get<List<string>>(f.phone, "contacts"));
            h.step(20, true);
            h.tap(Pad.DPadDown); // the first held person
            call();
            Assert.False(f.phone.Visible);
            Assert.False(held(people[0]));
            Assert.True(held(people[1]));

            h.tap(Pad.DPadUp);
            h.step(20, true);
            h.tap(Pad.DPadUp); // wraps to All Branded
            call();
            Assert.False(held(people[1]));

            h.tap(Pad.DPadUp);
            call(); // Darius
            // The call completes the first objective; the next mission in curMissions has myIndex
            // 4, and one step later its cinematic opens with the call line.
            Assert.True(m.getObjs()[0].isComplete());
            Assert.False(f.phone.Visible);
            Assert.Equal(4, MissionControl.curMissions[0].myIndex);
            h.step();
            Assert.True(f.playingCinematic);
            Assert.Equal("Calling Darius...", MissionControl.curCinema.getCurLine(0).getText());
        }

        [Fact]
        public void deathShowsKillPicturePlaysSoundAndRumbles()
        {
            // The returned action is run in finally so that Advancement, Player and StartMenu are
            // handed back however the test ends.
            Action restore = GameHarness.statics(typeof(Advancement), typeof(Player), typeof(StartMenu));
            try
            {
                h.startMission(1);
                h.step(60, true);
                setEmotions(1, 2, 2, 1); // levels at which a death earns nothing
                DrawingField f = field;
                // Takes the first tile that holds at least two on-screen people, so killer and
                // victim share a tile.
                List<Person> pair = onScreen().GroupBy(p => p.getTileInfo().Number).First(g => g.Count() >= 2).Take(2).ToList();
                Person killer = pair[0], victim = pair[1];
                h.run(() =>
                {
                    // Moving the killer onto a stopped victim and setting the target directly lets
                    // the pistol kill happen within the 10 steps allowed below.
                    killer.setPosition(victim.getPosition());
                    victim.stop();
                    killer.brand(new List<string> { "kill target wPistol" }, new List<string> { "kill target#0" }, true);
                    killer.setTarget(victim);
                });
                // Counted before the kill, so the check below proves exactly one new gunshot.
                int shots = cues("gunshot");

                Assert.True(h.stepUntil(() => victim.getSpcBox() != null, 10));
                Assert.False(victim.alive);
                string picture = text(victim.getSpcBox());
                // The picture name is built from the weapon, the killer's gender, 2 and the
                // victim's gender; e.g. genders m and f give #@killwPistol-m2f.
                Assert.Equal("#@killwPistol-" + killer.gender + "2" + victim.gender, picture);
                // Substring(2) drops the #@ prefix to get the texture name.
                Assert.NotNull(f.tex.getTex(picture.Substring(2)));
                Assert.Equal(shots + 1, cues("gunshot"));
                // Rumble is set to 1000 on the death, is still above zero after 40 more steps, and
                // has reached 0 after 30 more.
                Assert.Equal(1000, Rumble.timeLeft);

                h.step(40, true); // the box opens and shows the picture (drawn)
                Assert.True(Rumble.timeLeft > 0);
                h.step(30, true);
                Assert.Equal(0, Rumble.timeLeft);

                // A kill queued with no one to kill is passed over: the tile's next kill still happens, and none is left queued.
                Tile tile = f.grid[killer.getTileInfo().Number];
                h.run(() =>
                {
                    // The first queued kill has a null first argument. One step later killer is
                    // dead and killFlag is empty, so the null entry neither blocked the second
                    // kill nor stayed queued.
                    tile.kill(null, victim, "wPistol", victim.gender);
                    tile.kill(killer, victim, "wKnife", victim.gender);
                });
                h.step();
                Assert.False(killer.alive);
                Assert.Empty(GameHarness.get<List<Person>>(tile, "killFlag"));
            }
            finally { h.run(restore); }
        }

        [Fact]
        public void milestoneEarnedAndAnnounced()
        {
            Action restore = GameHarness.statics(typeof(Advancement), typeof(Player), typeof(StartMenu));
            try
            {
                h.startMission(1);
                h.step(60, true);
                setEmotions(0, 0, 0, 0);
                // Clearing alertQ means the first milestone alert found below belongs to this
                // test.
                h.run(() => Advancement.alertQ.Clear());
                int chimes = cues("milestone");
                List<Person> four = field.grid.SelectMany(t => t.getPop()) // anywhere: a screenful may hold fewer than four
                    .Where(p => p.alive && !p.indoors && !p.branded && p.trait != "Coward" && p.getTileInfo().Building != "asylum").Take(4).ToList();
                Assert.Equal(4, four.Count);
                h.run(() => four.ForEach(p => p.brand(new List<string> { "kill self wPistol" }, new List<string> { "kill self#0" }, true))); // four deaths at once

                // Four deaths at once from zero levels raise depravity to 1 within 10 steps and
                // play exactly one more milestone chime.
                Assert.True(h.stepUntil(() => Player.depravity == 1, 10));
                Assert.Equal(chimes + 1, cues("milestone"));
                h.step();
                Assert.True(StartMenu.Visible && StartMenu.showMilestones); // the first milestone opens the milestones screen
                Assert.Equal(new Vector2(1, 1), StartMenu.selectedMilestone);
                h.step(30, true);
                h.tap(Pad.B);
                h.step(60, true);
                Assert.False(StartMenu.Visible);

                MsgBox alert = null;
                // Waits up to 600 steps for an alertBox whose text contains #@newmilestone; the
                // assignment inside the lambda keeps that box for the exact check that follows.
                Assert.True(h.stepUntil(() => (alert = GameHarness.get<MsgBox>(field, "alertBox")) != null && text(alert).Contains("#@newmilestone"), 600));
                // The trailing "|" comes from an empty last line in the box.
                Assert.Equal("#@newmilestone|Simultaneous Release|", text(alert));
            }
            finally { h.run(restore); }
        }

        // Each milestone asks for what its description says.
        [Fact]
        public void milestoneRules()
        {
            Action restore = GameHarness.statics(typeof(Advancement), typeof(Player), typeof(StartMenu));
            try
            {
                h.startMission(1);
                DrawingField f = field;
                // Creates a person through MissionControl.createPerson at offset (10, 0) and
                // renames them, so surnames can be chosen to test family ties.
                Person person(string name) { Person p = MissionControl.createPerson(1, 1, new Vector2(10, 0), f); p.setName(name, "m"); return p; }
                Person doer = h.run(() => person("Tom Smith"));

                setEmotions(1, 3, 2, 1); // Familicide: cause someone to kill a family member
                // Killing someone with a different surname leaves hatred at 3; a victim who shares
                // the doer's surname, Smith, raises it to 4.
                h.run(() => Advancement.RecordDeath(person("Paul Jones"), doer, "wKnife", false));
                Assert.Equal(3, Player.hatred);
                h.run(() => Advancement.RecordDeath(person("Paul Smith"), doer, "wKnife", false));
                Assert.Equal(4, Player.hatred);

                setEmotions(1, 2, 2, 3); // Lucky Number Seven: cause 7 suicides at once
                // Seven murders at once leave anguish at 3. Seven deaths in which each person is
                // their own killer, with the last argument true, are counted as suicides and raise
                // it to 4.
                h.run(() => { for (int i = 0; i < 7; i++) Advancement.RecordDeath(person("Paul Jones"), doer, "wKnife", false); });
                Assert.Equal(3, Player.anguish);
                h.run(() => { for (int i = 0; i < 7; i++) { Person p = person("Paul Jones"); Advancement.RecordDeath(p, p, "wPistol", true); } });
                Assert.Equal(4, Player.anguish);
            }
            finally { h.run(restore); }
        }

        [Fact]
        public void tutorialsOfFirstMissions()
        {
            Mission m = h.startMission(0);
            talkUntil(() => m.phase == 5 && StartMenu.Visible); // the opening scenes
            Assert.True(StartMenu.showOverview);
            h.tap(Pad.B);
            Assert.True(h.stepUntil(() => !StartMenu.Visible, 120));
            Assert.True(Tutorials.tuts.ContainsKey("movement"));
            // Holding the stick right for 60 steps must turn the movement tutorial's box green.
            h.leftStick(1, 0);
            h.step(60, true);
            h.leftStick(0, 0);
            Assert.Equal(Color.Green, Tutorials.tuts["movement"].boxColor);
            Assert.True(h.stepUntil(() => Tutorials.tuts.ContainsKey("obj"), 300));
            Assert.Contains("Lydia's feeling a little bored.", text(Tutorials.tuts["obj"]));

            h.startMission(2);
            // 270 steps give mission 2 time to show m3intro, and 130 more bring the survey
            // tutorial.
            h.step(270, true);
            Assert.True(Tutorials.tuts.ContainsKey("m3intro"));
            h.step(130, true);
            Assert.True(Tutorials.tuts.ContainsKey("survey"));
            // Pressing the right shoulder marks the survey tutorial done, turning it green.
            h.tap(Pad.RightShoulder);
            Assert.Equal(Color.Green, Tutorials.tuts["survey"].boxColor);
            h.step(130, true);
            Assert.True(Tutorials.tuts.ContainsKey("movesurvey") && Tutorials.tuts.ContainsKey("zoomsurvey"));

            h.startMission(3);
            h.step(270, true);
            Assert.True(Tutorials.tuts.ContainsKey("call"));
            // DPadUp opens the phone, which turns the call tutorial green; B then closes the
            // phone.
            h.tap(Pad.DPadUp);
            Assert.Equal(Color.Green, Tutorials.tuts["call"].boxColor);
            h.tap(Pad.B);
            Assert.False(field.phone.Visible);
        }

        [Fact]
        public void alertsAndRingsAsMissionsSetThem()
        {
            Mission m = h.startMission(10); // The Eyes
            DrawingField f = field;
            // Each helper reads the flag or colour from the tile at the given row and column.
            bool ring(int row, int col) { return GameHarness.get<bool>(f.findTile(row, col), "showRing"); }
            Color ringColor(int row, int col) { return GameHarness.get<Color>(f.findTile(row, col), "ringColor"); }
            Assert.True(ring(3, 3));
            talkUntil(() => m.phase == 2);
            Assert.True(ring(2, 3) && ring(3, 6) && ringColor(2, 3) == Color.Red); // the snipers' rooftops
            talkUntil(() => m.phase == 3);
            Assert.False(ring(2, 3) || ring(3, 6));
            // In phase 3 the rooftop rings are gone and the ring at (3, 4) is yellow.
            Assert.Equal(Color.Yellow, ringColor(3, 4));
            h.step(3, true);
            MsgBox alert = GameHarness.get<MsgBox>(f, "alertBox");
            Assert.True(alert.visible);
            Assert.Equal("New Mission|The Eyes|", text(alert));

            h.run(() => m.countDown = 25100); // five minutes on, the courier is about to leave
            h.step(10, true);
            // Within 10 steps the mission must enter phase 4, and within 500 a Mission Update
            // alert must follow.
            Assert.Equal(4, m.phase);
            Assert.True(h.stepUntil(() => text(GameHarness.get<MsgBox>(f, "alertBox")).StartsWith("Mission Update"), 500));
        }
    }
}
