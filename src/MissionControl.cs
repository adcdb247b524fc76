/*
 * Tracks the running missions, the dialogue of their cinematics and the on-screen mission list,
 * and scores milestone progress for four player stats: depravity, hatred, rage and anguish.
 * MissionControl.Update runs each frame and does these steps in order: it spawns available,
 * uncompleted missions; it replaces a mission flagged in failFlag with a fresh copy; it advances
 * the current cinematic; it lets MissionDatabase check and finish each mission; then it rebuilds
 * the HUD boxes. Game events enter through the record methods, which forward to the running
 * missions. Advancement keeps its own counters of deaths, distractions and interrogations and
 * calls Upgrade, whose alerts its next Update sends to the field. TexList is a small lookup of
 * textures by string ID.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO.Compression;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Hypno
{
    public static class MissionControl
    {
        /// <summary>
        /// spawnMissions always leaves at least one entry here, a placeholder Mission with index -1
        /// when nothing real is available, so Update and updateCinema can read curMissions[0].
        /// </summary>
        public static List<Mission> curMissions = new List<Mission>();
        /// <summary>
        /// Holds the index in curMissions of the mission being checked, set just before each
        /// MissionDatabase.checkMission call in Update.
        /// </summary>
        public static int curMission = 0;
        public static Cinematic curCinema;
        /// <summary>
        /// Both arrays are indexed by mission number 0..28, and together they decide which missions
        /// spawnMissions starts.
        /// </summary>
        public static bool[] completed = new bool[29];
        public static bool[] available = new bool[29];
        /// <summary>
        /// Furthest mission reached in story order, written first in the save list. It only moves
        /// forward, when storyOrder of a newly unlocked mission is larger.
        /// </summary>
        public static int latestMission = 0;
        /// <summary>
        /// Index into curMissions of a mission to fail at the start of the next Update. The value
        /// -1 means none, and Update resets it every frame.
        /// </summary>
        public static int failFlag = -1;
        /// <summary>
        /// Set to true when a mission finishes or a milestone is upgraded; this class never sets it
        /// back to false.
        /// </summary>
        public static bool shouldSave = false;
        public static bool completedDistraction = false;
        /// <summary>
        /// Holds the last field passed to Update. showLine reads fonts from it, so Update must have
        /// run before a cinematic line is shown.
        /// </summary>
        public static DrawingField fieldRef;

        public static List<Person> brandedList = new List<Person>();
        public static List<Person> guardsList = new List<Person>();
        public static List<Person> missionTargetsList = new List<Person>();
        /// <summary>
        /// Intention menu node with one option per mission target plus an "any target" option;
        /// Initialize replaces it with an empty one.
        /// </summary>
        public static IntentionNode missionTargets = new IntentionNode("Mission Targets");
        /// <summary>
        /// Maps a tile number to the people who get a permanent box drawn when that tile is
        /// surveyed.
        /// </summary>
        public static Dictionary<int, List<Person>> surveyTiles = new Dictionary<int, List<Person>>();
        public static Person eyeBearer;
        /// <summary>
        /// Written after the stat lines in getSave; ResetAll empties it, but Initialize keeps it.
        /// </summary>
        public static List<string> intentList = new List<string>();

        /// <summary>
        /// These boxes start as placeholders until updateMissionBox or showLine replaces them with
        /// fresh HUD boxes, and Update ticks all five every frame.
        /// </summary>
        public static MsgBox missionBox = new MsgBox(new Vector2(0, 0), 150, null, false, true);
        public static MsgBox dialogBox = new MsgBox(new Vector2(0, 0), 150, null, false, true);
        public static MsgBox dialogName = new MsgBox(new Vector2(0, 0), 150, null, false, true);
        public static MsgBox dialogPortrait = new MsgBox(new Vector2(0, 0), 150, null, false, true);
        public static MsgBox dialogAffirm = new MsgBox(new Vector2(0, 0), 150, null, false, true);

        private static Random random = new Random();
        /// <summary>
        /// curLine is the line of curCinema the player has reached, and shownLine is the line last
        /// drawn, or -1 when none is drawn; updateCinema redraws only when they differ.
        /// </summary>
        private static int curLine = 0;
        private static int shownLine = -1;
        /// <summary>
        /// The cinematic updateCinema saw last; when curCinema differs from it, the line counters
        /// restart.
        /// </summary>
        private static Cinematic shownCinema;
        /// <summary>
        /// True while the camera tracks a cinematic target, so the camera is released once, when
        /// tracking stops.
        /// </summary>
        private static bool following = false;
        /// <summary>
        /// Last set of lines built for the mission box, compared each frame to avoid rebuilding it.
        /// </summary>
        private static List<string> missionLines = new List<string>();

        /// <summary>
        /// Clears mission state and makes only missionNumber available, so the next spawnMissions
        /// starts that mission; missionNumber must be 0..28. latestMission, intentList and
        /// completedDistraction survive this call.
        /// </summary>
        public static void Initialize(int missionNumber)
        {
            curMissions.Clear();
            curMission = 0;
            curCinema = null;
            completed = new bool[29];
            available = new bool[29];
            available[missionNumber] = true;
            failFlag = -1;
            brandedList.Clear();
            guardsList.Clear();
            missionTargetsList.Clear();
            missionTargets = new IntentionNode("Mission Targets");
            surveyTiles.Clear();
            eyeBearer = null;
            hideDialog();
            missionLines.Clear();
            missionBox.visible = false;
        }

        public static void ResetAll()
        {
            // After Initialize(0), clearing available[0] leaves no mission available, so
            // spawnMissions falls back to the placeholder.
            Initialize(0);
            available[0] = false;
            fieldRef = null;
            intentList.Clear();
            completedDistraction = false;
            latestMission = 0;
        }

        public static void Update(DrawingField field, GameTime gameTime)
        {
            fieldRef = field;
            // Spawning first makes sure curMissions is non-empty before anything below indexes it.
            spawnMissions(field);

            // A failure flagged since the last Update is handled before the cinematic and the
            // checks, so the replacement mission is checked this frame.
            if (failFlag >= 0)
                fail(curMissions[failFlag], field);
            failFlag = -1;

            updateCinema(field);

            for (int i = 0; i < curMissions.Count; i++)
            {
                curMission = i;
                MissionDatabase.checkMission(curMissions[i], field, gameTime);
            }

            // Iterates over a copy because finished missions are removed and spawnMissions may add
            // new ones inside the loop; the placeholder, with index -1, is never finished here.
            foreach (Mission m in curMissions.ToList())
            {
                if (m.myIndex >= 0 && m.isFinished() && MissionDatabase.finishMission(m, field, gameTime))
                {
                    curMissions.Remove(m);
                    // Mission 28 is also tracked in completedDistraction, which getSave writes as
                    // "distraction".
                    if (m.myIndex == 28) completedDistraction = true;
                    // Only the first unlocked mission counts, and only if it lies later in story
                    // order. For example, unlocking 27 while latestMission is 8 gives storyOrder 9
                    // > 8, so latestMission becomes 27.
                    if (m.unlock.Count > 0 && storyOrder(m.unlock[0]) > storyOrder(latestMission)) latestMission = m.unlock[0];
                    shouldSave = true;
                    // Respawning at once lets any mission made available while finishing start in
                    // the same frame, and keeps the list non-empty after the removal.
                    spawnMissions(field);
                }
            }

            // curMissions[0] exists here because every removal above is followed by spawnMissions,
            // which never leaves the list empty.
            Tutorials.Update(gameTime, field, curMissions[0]);

            // The mission box is rebuilt before the update calls, so a newly built box is ticked
            // in the same frame.
            updateMissionBox();
            missionBox.update(gameTime);
            dialogBox.update(gameTime);
            dialogName.update(gameTime);
            dialogPortrait.update(gameTime);
            dialogAffirm.update(gameTime);
        }

        // Place in the story: 0..8, 27, 28, 9..26.
        private static int storyOrder(int n)
        {
            // For example, storyOrder(28) = 10 and storyOrder(9) = 11, so mission 28 comes before
            // mission 9.
            if (n >= 27)
                return n - 18;
            else if (n > 8)
                return n + 2;
            else
                return n;
        }

        /// <summary>
        /// Starts a MissionDatabase mission for each index that is available, not completed and not
        /// already running. A real mission displaces every placeholder entry (index -1) before it
        /// is added. If nothing ends up running, a placeholder Mission(-1, "") is added.
        /// </summary>
        private static void spawnMissions(DrawingField field)
        {
            for (int i = 0; i < available.Length; i++)
            {
                // A linear scan for a running copy of index i keeps a mission from being spawned
                // twice.
                bool running = false;
                foreach (Mission m in curMissions)
                    if (m.myIndex == i) running = true;
                if (available[i] && !completed[i] && !running)
                {
                    for (int k = curMissions.Count - 1; k >= 0; k--)
                        if (curMissions[k].myIndex == -1) curMissions.RemoveAt(k);
                    curMissions.Add(MissionDatabase.getMission(i, field));
                }
            }
            if (curMissions.Count == 0) curMissions.Add(new Mission(-1, ""));
        }

        /// <summary>
        /// Builds the save as strings in a fixed order: latestMission, the four stat levels, the
        /// four progress values, total deaths and suicides, six coward-weapon flags, then
        /// intentList and an optional "distraction" marker. The position of each line carries its
        /// meaning.
        /// </summary>
        public static List<string> getSave()
        {
            List<string> save = new List<string>();
            save.Add(latestMission.ToString());
            save.Add(Player.depravity.ToString());
            save.Add(Player.hatred.ToString());
            save.Add(Player.rage.ToString());
            save.Add(Player.anguish.ToString());
            save.Add(Advancement.depravityProgress.ToString(Menu.USA));
            save.Add(Advancement.hatredProgress.ToString(Menu.USA));
            save.Add(Advancement.rageProgress.ToString(Menu.USA));
            save.Add(Advancement.anguishProgress.ToString(Menu.USA));
            save.Add(Advancement.totalDeaths.ToString());
            save.Add(Advancement.totalSuicides.ToString());
            for (int i = 0; i < 6; i++)
                save.Add((Advancement.cowardWeapons != null && Advancement.cowardWeapons[i]).ToString());
            save.AddRange(intentList);
            if (completedDistraction) save.Add("distraction");
            return save;
        }

        /// <summary>
        /// Marking the mission assigned makes updateMissionBox list it; when announce is true, a
        /// two-line "New Mission" alert with the title also appears.
        /// </summary>
        public static void assignMission(Mission m, bool announce, DrawingField field)
        {
            m.assigned = true;
            if (announce)
            {
                List<string> alert = new List<string>();
                alert.Add("New Mission");
                alert.Add(m.title);
                field.newAlert(alert, false);
            }
        }

        /// <summary>
        /// Shows a two-line alert with the reason under "Mission Failed!"; unlike the other alerts
        /// in this class, it passes true to newAlert.
        /// </summary>
        public static void failMessage(Mission m, string reason, DrawingField field)
        {
            List<string> alert = new List<string>();
            alert.Add("Mission Failed!");
            alert.Add(reason);
            field.newAlert(alert, true);
        }

        /// <summary>
        /// Undoes a mission and restarts it. Living mission people leave their tile's population,
        /// and every target leaves the intention menu along with the "any target" option.
        /// MissionDatabase clears the rest, and the cinematic and camera are released. A fresh copy
        /// from getMission then takes the same slot, so indexes such as 0 still point at that
        /// mission.
        /// </summary>
        public static void fail(Mission m, DrawingField field)
        {
            foreach (Person p in m.missionPeople)
            {
                if (p.alive)
                    field.grid[p.getTileInfo().Number].getPop().Remove(p);
                removeMissionTarget(p);
            }
            missionTargets.getSubList().Remove(missionTargets.findNode("%2Any Mission Target"));
            MissionDatabase.clearMission(m, field);
            field.playingCinematic = false;
            field.setCameraTarget(null);
            int index = curMissions.IndexOf(m);
            curMissions.Remove(m);
            curMissions.Insert(index, MissionDatabase.getMission(m.myIndex, field));
        }

        public static Person createPerson(int row, int col, Vector2 position, DrawingField field)
        {
            // The third constructor argument is a random integer in 1..999999.
            return new Person(position, field.findTile(row, col).getInfo(), random.Next(1, 1000000));
        }

        public static void addMissionTargets(Person p)
        {
            // The list check stops duplicate entries in missionTargetsList; the two menu options
            // are added on every call regardless.
            if (!missionTargetsList.Contains(p)) missionTargetsList.Add(p);
            missionTargets.addOption(new IntentionNode(p.getName()));
            missionTargets.addOption(new IntentionNode("%2Any Mission Target"));
        }

        public static void removeMissionTarget(Person p)
        {
            // Finds the menu option by the person's name. The "any target" option stays until fail
            // removes it.
            missionTargets.getSubList().Remove(missionTargets.findNode(p.getName()));
            missionTargetsList.Remove(p);
        }

        public static void addToBrandedList(Person p)
        {
            if (!brandedList.Contains(p)) brandedList.Add(p);
        }

        public static void surveyTile(int tileNumber)
        {
            // Unknown tile numbers are ignored. For known ones, each listed person keeps a drawn
            // box from then on.
            if (!surveyTiles.ContainsKey(tileNumber)) return;
            foreach (Person p in surveyTiles[tileNumber])
                p.drawPermaBox = true;
        }

        public static void recordDeath(Person victim, Person doer, string method, bool suicide)
        {
            // Forwards the event to every running mission, the placeholder included; the other
            // record methods below work the same way.
            foreach (Mission m in curMissions)
                m.recordDeath(victim, doer, method, suicide);
        }

        public static void recordInterrogation(Person target, Person doer)
        {
            foreach (Mission m in curMissions)
                m.recordInterrogation(target, doer);
        }

        public static void recordRip(Person p, string intent)
        {
            foreach (Mission m in curMissions)
                m.recordRip(p, intent);
        }

        public static void recordCall(string contact)
        {
            // Only missions whose contact equals the called name receive the call.
            foreach (Mission m in curMissions)
                if (m.contact == contact) m.recordCall();
        }

        public static void recordBrand(Person p)
        {
            foreach (Mission m in curMissions)
                m.recordBrand(p);
        }

        /// <summary>
        /// Handles the player's press to advance a line. Nothing happens until updateCinema has
        /// drawn the current line. A press while the text still scrolls only completes it. A later
        /// press consumes one camera-follow step and then either moves to the next line or, on the
        /// last line, marks the cinematic done and hides the dialog.
        /// </summary>
        public static void skipCinema()
        {
            if (curCinema != shownCinema || shownLine != curLine) return;
            if (dialogBox.isAnimating())
            {
                dialogBox.finishText();
                return;
            }
            if (curCinema.follow.Count > 0) curCinema.follow.Dequeue();
            if (curCinema.isLastLine(curLine))
            {
                curCinema.done = true;
                hideDialog();
            }
            else curLine++;
        }

        private static void updateCinema(DrawingField field)
        {
            if (curCinema != shownCinema)
            {
                shownCinema = curCinema;
                curLine = 0;
                shownLine = -1;
            }
            // Dialog shows only while the field is in cinematic mode and curLine is still within
            // an unfinished cinematic.
            bool showing = field.playingCinematic && curCinema != null && !curCinema.done && curLine < curCinema.lineCount();
            if (!showing)
            {
                hideDialog();
            }
            else if (shownLine != curLine)
            {
                // Rebuilding only when the line changes keeps the text animation from restarting
                // every frame.
                shownLine = curLine;
                showLine(curCinema.getCurLine(curLine));
            }

            // A non-negative value is used as an index into the first mission's missionPeople. A
            // negative one means no target, and the camera is then released only once after
            // following ends.
            int target = showing ? curCinema.followPeek() : -1;
            if (target >= 0)
            {
                field.setCameraTarget(curMissions[0].missionPeople[target]);
                following = true;
            }
            else if (following)
            {
                field.setCameraTarget(null);
                following = false;
            }
        }

        private static void hideDialog()
        {
            // Resetting shownLine to -1 makes updateCinema draw the current line again the next
            // time it shows.
            shownLine = -1;
            dialogBox.visible = false;
            dialogName.visible = false;
            dialogPortrait.visible = false;
            dialogAffirm.visible = false;
        }

        private static MsgBox hudBox(Vector2 pt, float width)
        {
            // Common setup for HUD boxes: fixed scale, filled background, a border 3 wide and an
            // absolute width.
            MsgBox box = new MsgBox(pt, width, null, false, true);
            box.scales = false;
            box.fillBG = true;
            box.borderWidth = 3;
            box.absoluteWidth = true;
            return box;
        }

        private static void showLine(CineLine line)
        {
            // Lays the dialog out along the bottom of the title-safe area at half its coordinates:
            // a portrait 60 wide on the left, the text box 70 to its right, the name box just
            // above the text, and a flashing button icon in the bottom-right corner. New boxes are
            // created for every line.
            SpriteFont font = fieldRef.fontList[dialogBox.font];
            float left = Game1.titleSafeArea.Left / 2 + 10;
            float right = Game1.titleSafeArea.Right / 2 - 10;
            float bottom = Game1.titleSafeArea.Bottom / 2 - 10;
            float width = right - left - 70;
            // The characters per row are estimated from half the width of "M". For example, a
            // width of 500 and an "M" 20 wide give (500 - 45) / 10 = 45 characters.
            int charsPerLine = (int)((width - 45) / (font.MeasureString("M").X / 2));
            string text = Cinematic.addBreaks(line.getText(), charsPerLine);
            // Height grows by half a line spacing per extra line, with a floor of 60. For 5 lines
            // at spacing 20, that is 4 * 10 + 15 = 55, so 60 is used.
            float height = Math.Max(60, (text.Split('\n').Length - 1) * font.LineSpacing / 2f + 15);

            dialogPortrait = hudBox(new Vector2(left, bottom - 60), 60);
            dialogPortrait.addLine("#@" + line.getFile(), 60, true);

            dialogBox = hudBox(new Vector2(left + 70, bottom - height), width);
            dialogBox.addLine(text, height, false);
            dialogBox.addAnimation("scrolltxt");

            dialogName = hudBox(new Vector2(left + 70, bottom - height - 25), 100);
            dialogName.addLine(line.getName(), 20, true);

            dialogAffirm = hudBox(new Vector2(right - 25, bottom - 25), 20);
            dialogAffirm.showBorder = false;
            dialogAffirm.addLine("#@abutton", 20, true);
            dialogAffirm.addAnimation("flashr");
        }

        /// <summary>
        /// Lists each assigned mission's title, its status lines from makeString and, while
        /// countDown is positive, countDownText followed by minutes and seconds. For example,
        /// countDown 75000 ms shows 1:15.
        /// </summary>
        private static void updateMissionBox()
        {
            List<string> lines = new List<string>();
            foreach (Mission m in curMissions)
            {
                if (!m.assigned) continue;
                lines.Add(m.title);
                lines.AddRange(m.makeString());
                if (m.countDown > 0)
                    lines.Add(m.countDownText + TimeSpan.FromMilliseconds(m.countDown).ToString(@"m\:ss"));
            }
            // The box is recreated only when the text changes, not every frame.
            if (lines.SequenceEqual(missionLines)) return;
            missionLines = lines;
            missionBox = hudBox(new Vector2(Game1.titleSafeArea.Left / 2 + 10, Game1.titleSafeArea.Top / 2 + 10), 160);
            missionBox.absoluteWidth = false;
            foreach (string line in lines)
                missionBox.addLine(line, 15, false);
            missionBox.addLine("", 5, false);
            // The box is hidden when no mission is assigned.
            missionBox.visible = lines.Count > 0;
        }
    }

    /// <summary>
    /// Milestone tracking for the four stats. Each level from 0 to 5 has its own goal, and meeting
    /// it calls Upgrade, which raises the level up to 6 and queues alert text.
    /// </summary>
    public static class Advancement
    {
        /// <summary>
        /// Milliseconds since the last death in the current streak, or -1 when no streak is
        /// running; Update ends the streak after more than 200 ms.
        /// </summary>
        public static int timeSinceLastDeath = -1;
        public static int consecutiveDeathCount = 0;

        public static int timeSinceLastSuicide = -1;
        public static int consecutiveSuicideCount = 0;

        /// <summary>
        /// Maps a person who flirted to the flirtatious person they flirted with, recorded only at
        /// depravity 3.
        /// </summary>
        public static Dictionary<Person, Person> dates = new Dictionary<Person, Person>();
        /// <summary>
        /// Counts, for each flirtatious date, the deaths of their flirting partner that were seen;
        /// three for one date meets the depravity 3 goal.
        /// </summary>
        public static Dictionary<Person, int> datesKilled = new Dictionary<Person, int>();
        /// <summary>
        /// People already counted for the depravity 5 goal, so each person counts once.
        /// </summary>
        public static List<Person> alreadyInterrogated = new List<Person>();

        /// <summary>
        /// Counts, for each devout killer, kills of flirtatious people (for hatred 5) and of people
        /// whose first key intention starts with "interact beg" (for depravity 2).
        /// </summary>
        public static Dictionary<Person, int> devoutFlirtKills = new Dictionary<Person, int>();
        public static Dictionary<Person, int> devoutBeggarKills = new Dictionary<Person, int>();

        /// <summary>
        /// Non-suicide kills for each killer, used for the rage 1 goal.
        /// </summary>
        public static Dictionary<Person, int> personKillCounts = new Dictionary<Person, int>();

        /// <summary>
        /// Progress toward each stat's next level. Upgrade resets it to 0, and getSave writes it.
        /// </summary>
        public static float depravityProgress = 0;
        public static float hatredProgress = 0;
        public static float rageProgress = 0;
        public static float anguishProgress = 0;

        public static int totalDeaths = 0;
        public static int totalSuicides = 0;

        /// <summary>
        /// Text queued by Upgrade, which Update sends to the field as two-line alerts.
        /// </summary>
        public static List<string> alertQ = new List<string>();

        /// <summary>
        /// Six flags, one per weapon method, for the hatred 1 goal. Update creates them when hatred
        /// reaches 1; before that the list is null.
        /// </summary>
        public static List<bool> cowardWeapons;

        /// <summary>
        /// Upgrade sets this on the very first milestone, so the next Update calls field.xButton
        /// once.
        /// </summary>
        public static bool shouldShowMilestones = false;

        /// <summary>
        /// Runs each frame. It ends death and suicide streaks after a 200 ms gap, checks the level
        /// goals tied to completed missions and to death totals, then sends the queued alerts to
        /// the field.
        /// </summary>
        public static void Update(GameTime gameTime, DrawingField field)
        {
            if (shouldShowMilestones)
            {
                field.xButton();
                shouldShowMilestones = false;
            }

			// Check milestone progress

			if (Player.hatred == 1 && cowardWeapons == null) {
				cowardWeapons = new List<bool>();
				for (int i = 0; i < 6; i++) {
					cowardWeapons.Add(false);
				}
			}

            if (timeSinceLastDeath >= 0)
            {
                // ElapsedGameTime.Milliseconds is the millisecond component of the frame time.
                timeSinceLastDeath += gameTime.ElapsedGameTime.Milliseconds;
            }
			else {
				// With no streak running, any partial streak progress for the depravity 0 goal is
				// cleared.
				if (Player.depravity == 0) depravityProgress = 0;
			}
            if (timeSinceLastSuicide >= 0)
            {
                timeSinceLastSuicide += gameTime.ElapsedGameTime.Milliseconds;
            }
			else {
				if (Player.anguish == 3) anguishProgress = 0;
			} 

            // A gap of more than 200 ms ends the streak. For example, deaths 150 ms apart keep the
            // count rising, while a 250 ms pause resets it to 0.
            if (timeSinceLastDeath > 200)
            {
                timeSinceLastDeath = -1;
                consecutiveDeathCount = 0;
				if (Player.depravity == 0) depravityProgress = 0;
            }
            if (timeSinceLastSuicide > 200)
            {
                timeSinceLastSuicide = -1;
                consecutiveSuicideCount = 0;
				if (Player.anguish == 3) anguishProgress = 0;
            }

			// Some levels are gained by completing a set mission: depravity 1 needs mission 4,
			// hatred 2 needs 12, rage 2 needs 8, anguish 1 needs 6, and the later pairs follow the
			// same pattern.
			if (Player.depravity == 1 && MissionControl.completed[4]) {
				Upgrade ("depravity");
			}
			if (Player.depravity == 4 && MissionControl.completed [20]) {
				Upgrade ("depravity");
			}
			if (Player.hatred == 2 && MissionControl.completed [12]) {
				Upgrade ("hatred");
			}
			if (Player.hatred == 4 && MissionControl.completed [18]) {
				Upgrade ("hatred");
			}
			if (Player.rage == 2 && MissionControl.completed [8]) {
				Upgrade ("rage");
			}
			if (Player.rage == 4 && MissionControl.completed [16]) {
				Upgrade ("rage");
			}
			if (Player.anguish == 1 && MissionControl.completed [6]) {
				Upgrade ("anguish");
			}
			if (Player.anguish == 5 && MissionControl.completed [25]) {
				Upgrade ("anguish");
			}

			// Rage levels 0, 3 and 5 need 15, 100 and 200 total deaths. For example, 45 deaths at
			// rage 3 show progress 0.45.
			if (Player.rage == 0) {
				rageProgress = totalDeaths / 15f;
				if (rageProgress >= 1) {
					Upgrade ("rage");
				}
			}
			if (Player.rage == 3) {
				rageProgress = totalDeaths / 100f;
				if (rageProgress >= 1) {
					Upgrade ("rage");
				}
			}
			if (Player.rage == 5) {
				rageProgress = totalDeaths / 200f;
				if (rageProgress >= 1) {
					Upgrade ("rage");
				}
			}

			// Anguish levels 2 and 4 need 30 and 75 suicides in total.
			if (Player.anguish == 2) {
				anguishProgress = totalSuicides / 30f;
				if (anguishProgress >= 1) {
					Upgrade ("anguish");
				}
			}
			if (Player.anguish == 4) {
				anguishProgress = totalSuicides / 75f;
				if (anguishProgress >= 1) {
					Upgrade ("anguish");
				}
			}

            // Each alert takes two queued strings, the milestone icon line and the title, in that
            // order.
            while (alertQ.Count > 0)
            {
				List<string> test = new List<string>();
				if (alertQ.Count >= 2) {
					test.Add (alertQ [0]);
					test.Add (alertQ [1]);
					field.newAlert(test, false);
					alertQ.RemoveAt(0);
					alertQ.RemoveAt(0);
				}
            }
            alertQ.Clear();
        }

        public static void RecordDistract(Person p, Person doer, string method)
        {
            // Only flirts aimed at flirtatious people at depravity 3 are stored, and a new flirt
            // replaces the doer's earlier date.
            if (Player.depravity == 3)
            {
                if (p.trait == "Flirtatious" && method == "flirt")
                {
                    if (dates.ContainsKey(doer))
                        dates[doer] = p;
                    else
                        dates.Add(doer, p);
                }
            }
        }

        public static void recordInterrogation(Person target, Person person)
        {
            if (Player.depravity == 5)
            {
                // At depravity 5, each interrogation of a new person who is not a mission target
                // adds 0.2 progress.
                if (!MissionControl.missionTargetsList.Contains(target) && !alreadyInterrogated.Contains(target))
                {
                    alreadyInterrogated.Add(target);

                    depravityProgress += 0.2f;
                    if (depravityProgress >= 1)
                    {
                        Upgrade("depravity");
                    }
                }
            }
        }

        /// <summary>
        /// Updates streaks and totals for every death, then checks the goal for each stat's current
        /// level. It returns right after any upgrade, so one death raises at most one level.
        /// </summary>
        public static void RecordDeath(Person p, Person doer, string method, bool suicide)
        {
            consecutiveDeathCount++;
            if (suicide)
                consecutiveSuicideCount++;

            totalDeaths++;
            if (suicide)
                totalSuicides++;

            timeSinceLastDeath = 0;
            if (suicide)
                timeSinceLastSuicide = 0;

            if (Player.depravity == 0)
            {
                // For example, the third death in a streak shows 0.75, and the fourth upgrades.
                depravityProgress = consecutiveDeathCount / 4f;
                if (consecutiveDeathCount >= 4)
                {
                    Upgrade("depravity");
                    return;
                }
            }
            if (Player.depravity == 2)
            {
                // At depravity 2, one devout killer must kill three people whose first key
                // intention starts with "interact beg". A killer's first such kill is stored as 1
                // without an upgrade check.
                if (p.getKeyIntentions().Count > 0 && p.getKeyIntentions()[0].StartsWith("interact beg") && doer.trait == "Devout")
                {
                    if (devoutBeggarKills.ContainsKey(doer))
                    {
                        devoutBeggarKills[doer]++;
                        if (devoutBeggarKills[doer] >= 3)
                        {
                            Upgrade("depravity");
                            return;
                        }
                    }
                    else
                        devoutBeggarKills.Add(doer, 1);
                }

                // Progress only rises here, taking the highest count over 3 among the killers.
                foreach (int count in devoutBeggarKills.Values)
                {
                    if ((float)count / 3 >= depravityProgress)
                        depravityProgress = (float)count / 3;
                }
            }
            if (Player.depravity == 3)
            {
                // At depravity 3, if the victim flirted earlier and has line of sight to that
                // date, the date's count rises; three for one date upgrades.
                if (dates.ContainsKey(p))
                {
                    if (p.lineOfSight(dates[p]))
                    {
                        if (datesKilled.ContainsKey(dates[p]))
                        {
                            datesKilled[dates[p]]++;
                            if (datesKilled[dates[p]] >= 3)
                            {
                                Upgrade("depravity");
                                return;
                            }
                        }
                        else
                            datesKilled.Add(dates[p], 1);
                    }
                }

                foreach (int count in datesKilled.Values)
                {
                    if ((float)count / 3 >= depravityProgress)
                        depravityProgress = (float)count / 3;
                }
            }

            if (Player.hatred == 0)
            {
                if (p.trait == "Coward")
                {
                    // At hatred 0, three coward deaths are needed; at 0.334 each, three reach
                    // 1.002.
                    hatredProgress += 0.334f;
                    if (hatredProgress >= 1)
                    {
                        Upgrade("hatred");
                        return;
                    }
                }
            }
            if (Player.hatred == 1)
            {
				// At hatred 1, cowards must be killed with each of the six listed methods.
				// Progress is recounted from the flags at 0.167 each, so all six give 1.002.
				if (cowardWeapons != null) {
					if (p.trait == "Coward") {
						if (method == "wBat") { cowardWeapons [0] = true;}
						if (method == "wPistol") { cowardWeapons [1] = true;}
						if (method == "wKnife") { cowardWeapons [2] = true;}
						if (method == "wStapler") { cowardWeapons [3] = true;}
						if (method == "wBroom") { cowardWeapons [4] = true;}
						if (method == "wBottle") { cowardWeapons [5] = true;}

						hatredProgress = 0;
						foreach (bool isFound in cowardWeapons) {
							if (isFound) {
								hatredProgress += 0.167f;
							}
						}

						if (hatredProgress >= 1) {
							Upgrade ("hatred");
							return;
						}
					}
				}
            }
            if (Player.hatred == 3)
            {
                // At hatred 3, a non-suicide kill upgrades when victim and killer share the second
                // word of their names. Both names need at least two words, or Split(' ')[1]
                // throws.
                if (!suicide && p.getName().Split(' ')[1] == doer.getName().Split(' ')[1])
                {
                    Upgrade("hatred");
                    return;
                }
            }
            if (Player.hatred == 5)
            {
                // At hatred 5, one devout person must kill three flirtatious people, with progress
                // tracked the same way as the depravity 2 goal.
                if (p.trait == "Flirtatious" && doer.trait == "Devout")
                {
                    if (devoutFlirtKills.ContainsKey(doer))
                    {
                        devoutFlirtKills[doer]++;
                        if (devoutFlirtKills[doer] >= 3)
                        {
                            Upgrade("hatred");
                            return;
                        }
                    }
                    else
                        devoutFlirtKills.Add(doer, 1);
                }

                foreach (int count in devoutFlirtKills.Values)
                {
                    if ((float)count / 3 >= hatredProgress)
                        hatredProgress = (float)count / 3;
                }
            }
            if (Player.rage == 1)
            {
                if (!suicide)
                {
                    // At rage 1, one person must make eight non-suicide kills; progress is the
                    // highest count over 8.
                    if (personKillCounts.ContainsKey(doer))
                    {
                        personKillCounts[doer]++;
                        if (personKillCounts[doer] >= 8)
                        {
                            Upgrade("rage");
                            return;
                        }
                    }
                    else
                        personKillCounts.Add(doer, 1);
                }

                foreach (int count in personKillCounts.Values)
                {
                    if ((float)count / 8 >= rageProgress)
                        rageProgress = (float)count / 8;
                }
            }
            if (Player.anguish == 0)
            {
                // At anguish 0, three deaths on tiles of the "asylum" building are needed, at
                // 0.334 each.
                if (p.getTileInfo().Building == "asylum")
                {
                    anguishProgress += 0.334f;
                    if (anguishProgress >= 1)
                    {
                        Upgrade("anguish");
                        return;
                    }
                }
            }
            if (Player.anguish == 3)
            {
                // At anguish 3, seven suicides in one streak are needed; Update clears the streak
                // after 200 ms without a suicide.
                anguishProgress = consecutiveSuicideCount / 7f;
                if (consecutiveSuicideCount >= 7)
                {
                    Upgrade("anguish");
                }
            }
        }

        /// <summary>
        /// Raises one stat by a level, capped at 6, clears its progress and queues the milestone
        /// alert. The title is looked up in StartMenu.mileTitles by (new level, row), with rows
        /// 1..4 for depravity, hatred, rage and anguish. The save flag, the icon line and the sound
        /// happen even when the stat is already at 6.
        /// </summary>
        public static void Upgrade(string emotion)
        {
            MissionControl.shouldSave = true;
            alertQ.Add("#@newmilestone");

            if (emotion == "depravity")
            {
                if (Player.depravity < 6)
                {
                    Player.depravity++;
                    depravityProgress = 0;
                    alertQ.Add(StartMenu.mileTitles[new Vector2(Player.depravity, 1)]);
                    // justUnlocked holds the level just left and selectedMilestone the new level,
                    // both as (level, row).
                    StartMenu.justUnlocked = new Vector2(Player.depravity - 1, 1); StartMenu.selectedMilestone = new Vector2(Player.depravity, 1);
                }
            }
            if (emotion == "hatred")
            {
                if (Player.hatred < 6)
                {
                    Player.hatred++;
                    hatredProgress = 0;
                    alertQ.Add(StartMenu.mileTitles[new Vector2(Player.hatred, 2)]);
                    StartMenu.justUnlocked = new Vector2(Player.hatred - 1, 2);StartMenu.selectedMilestone = new Vector2(Player.hatred, 2);
                }
            }
            if (emotion == "rage")
            {
                if (Player.rage < 6)
                {
                    Player.rage++;
                    rageProgress = 0;
                    alertQ.Add(StartMenu.mileTitles[new Vector2(Player.rage, 3)]);
                    StartMenu.justUnlocked = new Vector2(Player.rage - 1, 3); StartMenu.selectedMilestone = new Vector2(Player.rage, 3);
                }
            }
            if (emotion == "anguish")
            {
                if (Player.anguish < 6)
                {
                    Player.anguish++;
                    anguishProgress = 0;
                    alertQ.Add(StartMenu.mileTitles[new Vector2(Player.anguish, 4)]);
                    StartMenu.justUnlocked = new Vector2(Player.anguish - 1, 4); StartMenu.selectedMilestone = new Vector2(Player.anguish, 4);
                }
            }

            Sound.Play("milestone");

            // A total of 1 means this is the first milestone ever gained, so the next Update calls
            // field.xButton.
            if (Player.depravity + Player.hatred + Player.rage + Player.anguish == 1)
            {
                StartMenu.firstTime = true;
                shouldShowMilestones = true;
            }
        }

    }

    /// <summary>
    /// Keeps textures and their IDs in two parallel lists, so an index in texIDs is also the index
    /// of its texture. Lookup is a linear scan, and for duplicate IDs the first match wins.
    /// </summary>
    public class TexList
    {
        private List<Texture2D> tex = new List<Texture2D>();
        private List<string> texIDs = new List<string>();

        public void addTex(Texture2D texture, string ID)
        {
            tex.Add(texture);
            texIDs.Add(ID);
        }
        public Texture2D getTex(string id)
        {
            // An unknown ID returns null before findID's -1 can reach ElementAt.
            if (!texIDs.Contains(id)) return null; else
                return tex.ElementAt(findID(id));
        }
        public void Clear()
        {
            tex.Clear();
            texIDs.Clear();
        }
        public int findID(string id)
        {
            for (int i = 0; i < texIDs.Count; i++)
            {
                if (texIDs.ElementAt(i) == id)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
