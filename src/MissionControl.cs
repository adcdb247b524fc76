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
    public static class Advancement
    {
        public static int timeSinceLastDeath = -1;
        public static int consecutiveDeathCount = 0;

        public static int timeSinceLastSuicide = -1;
        public static int consecutiveSuicideCount = 0;

        public static Dictionary<Person, Person> dates = new Dictionary<Person, Person>();
        public static Dictionary<Person, int> datesKilled = new Dictionary<Person, int>();
        public static List<Person> alreadyInterrogated = new List<Person>();

        public static Dictionary<Person, int> devoutFlirtKills = new Dictionary<Person, int>();
        public static Dictionary<Person, int> devoutBeggarKills = new Dictionary<Person, int>();

        public static Dictionary<Person, int> personKillCounts = new Dictionary<Person, int>();

        public static float depravityProgress = 0;
        public static float hatredProgress = 0;
        public static float rageProgress = 0;
        public static float anguishProgress = 0;

        public static int totalDeaths = 0;
        public static int totalSuicides = 0;

        public static List<string> alertQ = new List<string>();

        public static List<bool> cowardWeapons;

        public static bool shouldShowMilestones = false;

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
                timeSinceLastDeath += gameTime.ElapsedGameTime.Milliseconds;
            }
			else {
				if (Player.depravity == 0) depravityProgress = 0;
			}
            if (timeSinceLastSuicide >= 0)
            {
                timeSinceLastSuicide += gameTime.ElapsedGameTime.Milliseconds;
            }
			else {
				if (Player.anguish == 3) anguishProgress = 0;
			} 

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
                depravityProgress = consecutiveDeathCount / 4f;
                if (consecutiveDeathCount >= 4)
                {
                    Upgrade("depravity");
                    return;
                }
            }
            if (Player.depravity == 2)
            {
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

                foreach (int count in devoutBeggarKills.Values)
                {
                    if ((float)count / 3 >= depravityProgress)
                        depravityProgress = (float)count / 3;
                }
            }
            if (Player.depravity == 3)
            {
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
                if (!suicide && p.getName().Split(' ')[1] != doer.getName().Split(' ')[1])
                {
                    Upgrade("hatred");
                    return;
                }
            }
            if (Player.hatred == 5)
            {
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
                anguishProgress = consecutiveSuicideCount / 7f;
                if (consecutiveDeathCount >= 7)
                {
                    Upgrade("anguish");
                }
            }
        }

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

            if (Player.depravity + Player.hatred + Player.rage + Player.anguish == 1)
            {
                StartMenu.firstTime = true;
                shouldShowMilestones = true;
            }
        }

    }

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
