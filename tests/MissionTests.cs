/*
 * Plays missions on the shared game through the harness. Tests start missions directly, tap A
 * through conversations and brand passers-by or mission people to die. They then check objectives,
 * mission order, alerts, the phone and the save file. Helpers step frames in blocks of ten with
 * draws skipped, so waits are counted in frames and may run up to nine frames past their
 * condition. Tests that change shared state, such as trial mode, the save file or Player statics,
 * restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Hypno.Tests
{
    [Collection("game")]
    public class MissionTests
    {
        readonly GameHarness h;

        public MissionTests(GameHarness h) { this.h = h; }

        DrawingField field { get { return h.get<DrawingField>("field"); } }
        /// <summary>
        /// The single running mission. Reading it throws if the list is empty, so use it only while
        /// a mission is in play.
        /// </summary>
        static Mission cur { get { return MissionControl.curMissions[0]; } }

        // Back at the main menu as the pause menu's quit leaves it (Menu.reset: a fresh field, the save reloaded).
        void toMenu()
        {
            // Only the buttons and the left stick are reset here, unlike startMission, which also
            // centres the right stick and the triggers.
            foreach (Pad b in Enum.GetValues(typeof(Pad))) h.release(b);
            h.leftStick(0, 0);
            h.run(() =>
            {
                StartMenu.Visible = StartMenu.showOverview = StartMenu.showMilestones = false;
                Menu.Visible = Menu.hasPressedA = true;
                Menu.reset();
            });
            // Thirty frames let the reset menu settle before tests read canContinue or the
            // selection.
            h.step(30, true);
        }

        // A until the conversation is over.
        void talk()
        {
            // Each tap takes two frames, so up to 120 frames pass before the conversation must
            // report done.
            for (int i = 0; i < 60 && !MissionControl.curCinema.done; i++) h.tap(Pad.A);
            Assert.True(MissionControl.curCinema.done);
        }

        // Like h.stepUntil, drawing only every tenth frame.
        bool until(Func<bool> cond, int max)
        {
            // Checks cond before each block of ten frames, which with max 60 means at most six
            // blocks. cond is checked once more after the last block, so the result reflects the
            // final state.
            for (int i = 0; i < max && !cond(); i += 10) h.step(10, true);
            return cond();
        }

        // The text of the alert on screen.
        string alert()
        {
            MsgBox box = GameHarness.get<MsgBox>(field, "alertBox");
            // Uses finalLines when it is non-null, otherwise lines. Entries are joined with '|',
            // so an empty last entry shows as a trailing '|'.
            var lines = GameHarness.get<List<string>>(box, "finalLines") ?? GameHarness.get<List<string>>(box, "lines");
            return string.Join("|", lines);
        }

        /// <summary>
        /// Holds the stick for one frame, then centres it and lets 20 frames pass, so each call is
        /// one short flick.
        /// </summary>
        void stick(float x, float y) { h.leftStick(x, y); h.step(); h.leftStick(0, 0); h.step(20, true); }

        // The run's first milestone opens the milestones screen (it may be earned in any test); A closes it.
        void closeMilestones()
        {
            // The check after 2 frames, followed by a wait of up to 60, works whether or not the
            // milestones screen opened.
            h.step(2, true);
            if (StartMenu.showMilestones) h.tap(Pad.A);
            Assert.True(until(() => !StartMenu.Visible, 60));
        }

        [Fact]
        public void finishedMissionStartsItsSuccessor()
        {
            Mission first = h.startMission(0);
            Assert.True(until(() => MissionControl.curCinema != null, 400));
            talk();
            Assert.True(until(() => !first.missionPeople[0].alive, 60)); // told to shoot himself
            Assert.Equal("Cause 3 deaths.", first.makeString()[0]);
            // Allows up to 420 frames for phase 4, when the next call comes in.
            Assert.True(until(() => first.phase == 4, 420)); // Darius calls
            talk();
            h.step();
            Assert.True(first.assigned);
            Assert.True(field.paused && StartMenu.showOverview);
            // Four A taps, each followed by 20 frames, page through the overview before play
            // resumes.
            for (int i = 0; i < 4; i++) { h.tap(Pad.A); h.step(20, true); }
            Assert.True(until(() => !field.paused && !StartMenu.Visible, 60));

            // Three pistol suicides meet the "Cause 3 deaths." objective. Within 30 frames the
            // next mission must replace this one and be flagged for saving.
            h.brandToDie(3, "wPistol");
            Assert.True(h.stepUntil(() => cur != first, 30));
            Assert.True(MissionControl.shouldSave);
            Assert.True(MissionControl.completed[0]);
            Assert.Equal(1, MissionControl.latestMission);
            Assert.Equal("Drinking Games", cur.title);
            Assert.Single(MissionControl.curMissions);
        }

        [Fact]
        public void failedMissionRestarts()
        {
            Mission m = h.startMission(4); // Killing the Killer: Cynthia Preston must live until Larry is dead
            // The mission opens with three conversations, and each one starts after two frames.
            for (int i = 0; i < 3; i++) { h.step(2, true); talk(); }
            h.step(2, true);
            Assert.True(m.assigned && !field.playingCinematic);
            Person cynthia = m.missionPeople[0];
            // Branding the person who must stay alive so that they shoot themselves makes the
            // mission fail.
            h.run(() => cynthia.brand(new List<string> { "kill self wPistol" }, new List<string> { "kill self#0" }, true));
            Assert.True(h.stepUntil(() => !cynthia.alive, 30));
            h.step();
            Assert.Equal("Mission Failed!|Cynthia Preston is dead.|", alert());
            Assert.Same(m, cur);
            // The failed Mission object stays current until the restart, which may take up to 300
            // frames. The new one has the same index and an incomplete second objective, and it
            // replays its opening call.
            Assert.True(until(() => cur != m, 300));
            Assert.Equal(4, cur.myIndex);
            Assert.Single(MissionControl.curMissions);
            Assert.False(cur.getObjs()[1].isComplete());
            h.step();
            Assert.True(field.playingCinematic);
            Assert.Equal("Calling Darius...", MissionControl.curCinema.getCurLine(0).getText());
            Assert.False(MissionControl.curCinema.done);
        }

        [Fact]
        public void phoneResetsMission()
        {
            Mission m = h.startMission(1); // Drinking Games: two deaths by bottle
            h.brandToDie(1, "wBottle");
            h.step(10, true);
            closeMilestones();
            // The objective's count is what is still needed: 1 after one of the two bottle deaths.
            Assert.Equal(1, m.getObjs()[0].count);
            h.tap(Pad.DPadUp);
            Assert.True(field.phone.Visible && field.paused);
            h.tap(Pad.A); // Darius
            h.step(20, true);
            h.tap(Pad.DPadDown); // Call, Reset Mission
            h.tap(Pad.A);
            h.step();
            Assert.False(field.phone.Visible || field.paused);
            // Resetting replaces the Mission object with a fresh one of the same index, whose
            // count is back at 2.
            Assert.NotSame(m, cur);
            Assert.Equal(1, cur.myIndex);
            Assert.Equal(2, cur.getObjs()[0].count);
        }

        [Fact]
        public void eventsCountTowardsObjectives()
        {
            // Interrogation: a passer-by branded as the brand menu writes it questions Arnold Paul.
            Mission m = h.startMission(14);
            talk();
            Person arnold = m.missionPeople[0];
            Assert.Contains("target 0#1", arnold.getIntentions()); // Richard, by the index the mission got
            // Picks someone on the same tile who is unbranded and not part of the mission. That
            // person is branded with the interrogation intentions and their menu line.
            h.run(() => field.grid[arnold.getTileInfo().Number].getPop().First(p => !p.branded && !m.missionPeople.Contains(p)).brand(
                new List<string> { "target 0#0", "wait forTarget", "kill target wInterrogation", "wait #4000", "detarget" },
                new List<string> { "interrogate target#0" }, true));
            Assert.True(until(() => m.getObjs()[0].isComplete(), 600));
            Assert.False(m.getObjs()[1].isComplete());
            // Rip: the janitor's intention to interrogate.
            Assert.False(m.getObjs()[4].isComplete());
            // rip on mission person 4 must complete objective 4 at once, with no frame stepped.
            h.run(() => field.character.rip(m.missionPeople[4]));
            Assert.True(m.getObjs()[4].isComplete());

            // Death: Richard Parson's, and no one else's.
            m = h.startMission(6);
            h.run(() => m.missionPeople[0].brand(new List<string> { "kill self wPistol" }, new List<string> { "kill self#0" }, true));
            Assert.True(until(() => !m.missionPeople[0].alive, 30));
            Assert.True(m.getObjs()[0].isComplete());
            Assert.False(m.getObjs()[1].isComplete());

            // Two at the watchpost killed by the player in one frame clear it once, and the mission goes on.
            m = h.startMission(26);
            talk();
            // Marks the first three objectives done so that the next conversation follows. Five
            // objectives are expected after it.
            h.run(() => { for (int i = 0; i < 3; i++) m.getObjs()[i].done(); });
            h.step(2, true);
            talk();
            Assert.Equal(5, m.getObjs().Count);
            h.run(() =>
            {
                Tile post = field.findTile(3, 3);
                foreach (Person p in field.grid.SelectMany(t => t.getPop()).Where(p => p.alive && !p.indoors && !m.missionPeople.Contains(p)).Take(2).ToList())
                {
                    // Each person is taken out of their old tile's population before being placed
                    // on tile (3, 3) at (0, 100) and added there, so they are listed on only one
                    // tile.
                    field.grid[p.getTileInfo().Number].getPop().Remove(p);
                    p.setTile(post.getInfo());
                    p.setPosition(new Vector2(0, 100));
                    post.addFreshPerson(p);
                    p.brand(new List<string> { "kill self wPistol" }, new List<string> { "kill self#0" }, true);
                }
            });
            h.step(2, true);
            // Exactly one watchpost objective follows the two deaths, taking the count from 5 to
            // 6, and it is the last one.
            Assert.Equal("Clear out the watchpost", m.getObjs().Last().ToString());
            Assert.Equal(6, m.getObjs().Count);

            // Brand: The Toxin counts the player's brands.
            m = h.startMission(16);
            Assert.Equal("Brand 5 people", m.makeString()[0]);
            h.brandToDie(1, "wPistol");
            // The count in the text drops from 5 to 4 after a single brand, with no frame stepped.
            Assert.Equal("Brand 4 people", m.makeString()[0]);
        }

        [Fact]
        public void rooftopSurveyShowsTheTilesPeople()
        {
            // Interrogation: from (7,2) the guards Rupert Summs and Mark Huan are seen, from (7,5) two others.
            Mission m = h.startMission(14);
            talk();
            // Rooftop Survey as the brand menu writes it; at (7,2) after Wait 30 seconds.
            Person elsewhere = null;
            h.run(() =>
            {
                // The first alive, outdoor, unbranded person on the tile who is not in the
                // mission. First throws if there is no such person.
                Person at(int row, int col) { return field.findTile(row, col).getPop().First(q => q.alive && !q.indoors && !q.branded && !m.missionPeople.Contains(q)); }
                elsewhere = at(1, 1);
                // The first surveyor starts at once from (1, 1). The second waits 30000 ms, which
                // is 1800 frames at 60 per second, before going in at (7, 2).
                elsewhere.brand(new List<string> { "enter", "goto Inside", "wait #4000", "survey", "goto Outside" }, new List<string> { "readtraits#0" }, true);
                at(7, 2).brand(new List<string> { "wait #30000", "dummy", "enter", "goto Inside", "wait #4000", "survey", "goto Outside" }, new List<string> { "wait#0", "readtraits#2" }, true);
            });
            // Once the first survey is over, no mission person may be boxed, so the survey from
            // (1, 1) shows none of them.
            Assert.True(until(() => !elsewhere.getIntentions().Contains("survey"), 900));
            Assert.DoesNotContain(m.missionPeople, p => p.drawPermaBox);
            // 2400 frames cover the 1800-frame wait plus the walk and the 4000 ms inside. Persons
            // 7 and 8 must then be boxed, and 5 and 6 must not be.
            Assert.True(until(() => m.missionPeople[7].drawPermaBox, 2400));
            Assert.True(m.missionPeople[8].drawPermaBox);
            Assert.False(m.missionPeople[5].drawPermaBox || m.missionPeople[6].drawPermaBox);
        }

        [Fact]
        public void finishedMissionIsSavedAndContinued()
        {
            string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Hypno", "SaveData", "saveData.xml");
            // Reads the save back as an XML-serialized list of strings.
            Func<List<string>> saved = () => { using (var f = File.OpenRead(save)) return (List<string>)new XmlSerializer(typeof(List<string>)).Deserialize(f); };
            Directory.CreateDirectory(Path.GetDirectoryName(save));
            // Overwrites any save with text that is not XML, so the test starts from an unreadable
            // save.
            File.WriteAllText(save, "not a save");
            // With shouldSave off, nothing is written until the test asks for a save.
            h.run(() => { Guide.SimulateTrialMode = false; MissionControl.shouldSave = false; });
            try
            {
                // A save that can't be read is no save, and saving over it works.
                toMenu();
                Assert.False(Menu.canContinue);
                h.run(() => MissionControl.shouldSave = true);
                h.step();
                // A save made from the menu is expected to start with "0". After mission index 3
                // is reached the first entry must be "3".
                Assert.Equal("0", saved()[0]);
                File.Delete(save);

                h.startMission(2); // Outdoor Fun: two deaths by knife, two by bat
                h.brandToDie(2, "wKnife");
                h.step(20, true); // not four at once: that earns a milestone
                closeMilestones();
                h.brandToDie(2, "wBat");
                closeMilestones();
                Assert.True(until(() => cur.myIndex == 3, 60)); // Boredom Sinks In
                Assert.True(until(() => File.Exists(save) && saved()[0] == "3", 30));
                Assert.Equal(new[] { "4", "4", "False", "False", "False", "False", "False", "False" }, saved().GetRange(9, 8)); // deaths, suicides, six cowardWeapons

                // Pause menu: Quit, then Yes.
                h.tap(Pad.Start);
                h.step(20, true);
                stick(0, -1);
                h.tap(Pad.A);
                stick(0, -1);
                h.tap(Pad.A);
                Assert.True(until(() => Menu.Visible, 120));
                h.step(10, true);
                Assert.True(Menu.canContinue);
                Assert.Equal(0, Menu.selected);
                Assert.Equal(3, Menu.curMission); // "4. Killing the Killer"

                // Mission Select lists it; replaying an earlier mission keeps the progress saved.
                stick(0, -1);
                stick(0, -1);
                h.tap(Pad.A);
                Assert.Equal(3, GameHarness.get<int>(typeof(Menu), "selectedMission"));
                stick(-1, 0);
                stick(-1, 0);
                h.tap(Pad.A);
                Assert.True(until(() => !Menu.Visible, 120));
                Assert.Equal("Drinking Games", cur.title);
                h.brandToDie(2, "wBottle");
                // Finishing the replayed mission moves play to index 2, yet the saved first entry
                // must stay "3".
                Assert.True(until(() => cur.myIndex == 2, 60));
                h.step(10, true);
                Assert.Equal("3", saved()[0]);
            }
            finally
            {
                // Restores trial mode, deletes the save and returns to the menu, so the next test
                // starts with no save.
                h.run(() => Guide.SimulateTrialMode = true);
                if (File.Exists(save)) File.Delete(save);
                toMenu();
            }
        }

        [Fact]
        public void distractionDoneIsRememberedAndLeavesNoTargets()
        {
            Mission m = h.startMission(28);
            talk();
            h.step();
            // After the opening conversation the mission must have registered targets.
            Assert.NotEmpty(MissionControl.missionTargets.getSubList());

            // Branded at rage 6 to wait for any mission target: faster on sighting one, back to the branded pace on losing it.
            Action restore = GameHarness.statics(typeof(Player));
            try
            {
                h.run(() => Player.rage = 6);
                // The watcher is an unbranded outdoor passer-by who already has a line of sight to
                // a live outdoor mission target.
                Person watcher = field.grid.SelectMany(t => t.getPop()).First(q => q.alive && !q.indoors && !q.branded && !m.missionPeople.Contains(q)
                    && MissionControl.missionTargetsList.Any(t => t.alive && !t.indoors && q.lineOfSight(t)));
                // The speed is read on the game thread right after branding and serves as the base
                // pace to compare against.
                double paced = h.run(() => { watcher.brand(new List<string> { "wait missionTarget" }, new List<string> { "wait#0" }, true); return watcher.speed; });
                Assert.True(h.stepUntil(() => GameHarness.get<string>(watcher, "wait") == "forTarget", 5));
                // Within five frames the wait must become forTarget, and the speed must rise by
                // exactly 0.02 to four decimal places.
                Assert.Equal(paced + .02, watcher.speed, 4);
                Person seen = watcher.getTarget();
                // Sending the seen target indoors for one frame breaks sight. After the target
                // comes back out, the speed is read before any further frame and must be back at
                // the base pace.
                h.run(() => seen.indoors = true);
                h.step();
                h.run(() => seen.indoors = false);
                Assert.Equal(paced, watcher.speed, 4);
            }
            finally { h.run(restore); }
            h.run(() =>
            {
                // Three mission people die and the mission ends. The next mission must be index 9,
                // with the distraction recorded as the save list's last entry and no targets left.
                foreach (Person p in m.missionPeople.Take(3))
                    p.brand(new List<string> { "kill self wPistol" }, new List<string> { "kill self#0" }, true);
            });
            Assert.True(until(() => cur != m, 60));
            Assert.Equal(9, cur.myIndex);
            Assert.Equal(9, MissionControl.latestMission);
            Assert.True(MissionControl.completedDistraction);
            Assert.Equal("distraction", MissionControl.getSave().Last());
            Assert.Empty(MissionControl.missionTargets.getSubList().Select(n => n.Name));
        }
    }
}
