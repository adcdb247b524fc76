/*
 * Tracks one mission's objectives and updates them from game events. Objectives are added as
 * space-separated command strings, and each record method scans every objective, compares its
 * words against the event and calls done on matches, which counts the objective down toward
 * completion. Person tokens in those strings are indexes into missionPeople, so that list must be
 * filled before events arrive. makeString and isFinished read progress back, and both skip hidden
 * objectives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hypno
{
    public class Mission
    {
        public int phase = 0;
        public float finishTimer = 0f;
        public float timeToFinish = 0f;

        private List<Objective> objectives = new List<Objective>();

        /// <summary>
        /// People that objectives can name: the text after the first 'P' of a token is parsed as an
        /// index here, so MP2 means missionPeople[2].
        /// </summary>
        public List<Person> missionPeople = new List<Person>();

        public bool assigned = false;

        public float timer;
        public bool announce = true;
        public float countDown = 0f;
        public string countDownText = "";

        public string title;
        public string contact = "";
        public int myIndex;

        public List<int> unlock = new List<int>();

        public Mission(int index, string name)
        {
            myIndex = index;
            title = name;
        }

        public void addObjective(string o, int count)
        {
            Objective obj = new Objective(o, count);
            objectives.Add(obj);
        }

        public void addObjective(string o, int count, string text)
        {
            Objective obj = new Objective(o, count, text);
            objectives.Add(obj);
        }

        /// <summary>
        /// Builds display lines only for objectives that are still open and not hidden, so
        /// completed goals drop out of the list.
        /// </summary>
        public List<string> makeString()
        {
            List<string> returnList = new List<string>();
            foreach(Objective o in objectives)
            {
                if (!o.isComplete() && !o.hidden)
                {
                    returnList.Add(o.ToString());
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns the live list, so changes a caller makes alter this mission's objectives.
        /// </summary>
        public List<Objective> getObjs()
        {
            return objectives;
        }

        /// <summary>
        /// Hidden objectives never block completion, and a mission with no objectives counts as
        /// finished.
        /// </summary>
        public bool isFinished()
        {
            foreach(Objective o in objectives)
            {
                if (!o.isComplete() && !o.hidden)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Kill objectives have four words: kill, victim, weapon and killer. Victim is anyone or a
        /// person token, weapon is wAnything or must equal method exactly, and killer is wAnyone or
        /// a person token. For example, kill MP0 wKnife wAnyone counts only when missionPeople[0]
        /// dies with method wKnife, whoever did it.
        /// </summary>
        public void recordDeath(Person p, Person doer, string method, bool suicide)
        {
            foreach (Objective obj in objectives)
            {
                // Starts true and any failed condition clears it, so all three words must match
                // before the count drops.
                bool add = true;
                string objective = obj.getObj();
                if (objective.Split(' ')[0] == "kill")
                {
                    if (objective.Split(' ')[1] != "anyone" && p != missionPeople[int.Parse(objective.Split(' ')[1].Split('P')[1])])
                    {
                        add = false;
                    }

                    if (objective.Split(' ')[2] != "wAnything" && objective.Split(' ')[2] != method)
                    {
                        add = false;
                    }

                    if (objective.Split(' ')[3] != "wAnyone" && doer != missionPeople[int.Parse(objective.Split(' ')[3].Split('P')[1])])
                    {
                        add = false;
                    }



                    if (add) obj.done();
                }
            }
        }

        /// <summary>
        /// Uses the same scheme as recordDeath with three words: interrogate, then subject (anyone
        /// or a person token), then interrogator (wAnyone or a person token).
        /// </summary>
        public void recordInterrogation(Person p, Person doer)
        {
            foreach (Objective obj in objectives)
            {
                bool add = true;
                string objective = obj.getObj();
                if (objective.Split(' ')[0] == "interrogate")
                {
                    if (objective.Split(' ')[1] != "anyone" && p != missionPeople[int.Parse(objective.Split(' ')[1].Split('P')[1])])
                    {
                        add = false;
                    }

                    if (objective.Split(' ')[2] != "wAnyone" && doer != missionPeople[int.Parse(objective.Split(' ')[2].Split('P')[1])])
                    {
                        add = false;
                    }

                    if (add) obj.done();
                }
            }
        }

        /// <summary>
        /// Matches only an objective whose whole string is exactly call.
        /// </summary>
        internal void recordCall()
        {
            foreach (Objective obj in objectives)
            {
                string objective = obj.getObj();
                if (objective == "call")
                {
                    obj.done();
                }
            }
        }

        /// <summary>
        /// Only rip objectives whose second word starts with MP are checked. If the objective holds
        /// an '@', the text after the first '@' in intent must equal the text after the first '@'
        /// in the objective.
        /// </summary>
        internal void recordRip(Person p, string intent)
        {
            foreach (Objective obj in objectives)
            {
                string objective = obj.getObj();
                if (objective.Split(' ')[0] == "rip")
                {
                    if (objective.Split(' ')[1].StartsWith("MP"))
                    {
                        if (p == missionPeople[int.Parse(objective.Split(' ')[1].Split('P')[1])])
                        {
                            if (!objective.Contains("@"))
                                obj.done();
                            else
                            {
                                if (intent.Split('@')[1] == objective.Split('@')[1])
                                {
                                    obj.done();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every brand objective counts down on each branding, whoever was branded.
        /// </summary>
        public void recordBrand(Person p)
        {
            foreach (Objective obj in objectives)
            {
                string objective = obj.getObj();
                if (objective.Split(' ')[0] == "brand")
                {
                    obj.done();
                }
            }
        }
    }
}
