/*
 * Runs the scripted story logic for whichever mission is passed in, once per call, with the
 * existing comments relying on it being checked every frame. Only the block whose m.myIndex
 * matches runs, and it treats m.phase as a state counter that it reads and advances. Cutscenes are
 * built into MissionControl.curCinema, and later phases poll curCinema.done before clearing
 * field.playingCinematic and calling MissionControl.assignMission. Objective progress comes from
 * m.getObjs(), whose recorded flags latch one-time reactions. Failures go through
 * MissionControl.failMessage, then a phase in which m.timer gathers milliseconds, then
 * MissionControl.fail; an early return defers every check below it to the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Hypno
{
    public static partial class MissionDatabase
    {
        /// <summary>
        /// The mission, the field and the frame's GameTime are the only inputs. The results are
        /// side effects on m (phase, timer, countDown, objectives, people) and on MissionControl's
        /// static lists and current cinematic. The reputation and guard-list handling at the top
        /// runs for every mission; any myIndex without a block below gets nothing else. Blocks are
        /// plain ifs rather than else-ifs, but each tests a different myIndex, so at most one of
        /// them runs in a call.
        /// </summary>
        public static void checkMission(Mission m, DrawingField field, GameTime gameTime)
        {
            //NOTE: This has to be here, since when you turn on a reptuation mission it might assign it and have it not be shown.
            //So checking it every frame solves that problem.
            List<int> reps = new List<int>();
            // The list is rebuilt on every call and matched against myIndex, so making another
            // mission auto-assign means adding its index here. It is assigned with its own
            // announce flag, and the !m.assigned test skips the call once the mission reports
            // itself assigned.
            reps.AddRange(new int[] { 1, 2, 3, 5, 7, 9, 11, 13, 15, 17, 19, 21, 23, 27 }); //the reputation missions
            if (reps.Contains(m.myIndex) && !m.assigned)
                MissionControl.assignMission(m, m.announce, field);
            // row1 and row2 are the two lists passed to Person.brand throughout. row1 holds
            // command strings such as goto, enter, wait, target and kill; row2 holds entries
            // ending in '#' and a number, whose quoted text the myIndex 18 block later compares
            // against generateIntentionString. Each block allocates fresh lists before building a
            // new brand.
            List<string> row1;
            List<string> row2;
            // Keeps MissionControl.guardsList in step with this mission's people: each living
            // person with baseColor 5 is added if absent, and each listed person who has died is
            // removed. Someone added in an iteration is alive, so the removal test cannot undo it
            // in the same pass. Removing inside the loop is allowed because the loop walks
            // m.missionPeople, not guardsList.
            foreach (Person p in m.missionPeople)
            {
                if (p.baseColor == 5 && p.alive && !MissionControl.guardsList.Contains(p))
                    MissionControl.guardsList.Add(p);
                if (MissionControl.guardsList.Contains(p) && !p.alive)
                    MissionControl.guardsList.Remove(p);
            }
            /*********ENTER HERE ALL TUTORIALIZING CINEMATICS****************/
            if (m.myIndex == 0) //Welcome
            {
                // Phase 1 waits until the first mission person's first intention starts with 'wait
                // forever', then queues the opening dialogue and moves to phase 2.
                // getIntentions()[0] is read with no count check, so that person needs at least
                // one intention for as long as the phase is 1.
                if (m.phase == 1)
                {
                    if (m.missionPeople[0].getIntentions()[0].StartsWith("wait forever"))
                    {
                        // A new Cinematic replaces whatever curCinema held; phases 2 and 4 below
                        // poll this object's done flag, so the dialogue must be assigned here
                        // before the phase advances.
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        MissionControl.curCinema.addLine("Hello, Lydia.", "Stranger", "passerby");
                        MissionControl.curCinema.addLine("Who the hell are you?", "Lydia", "lydia");
                        MissionControl.curCinema.addLine("It doesn't make a difference who I am. I've been branded, I'm just a tool.", "Stranger", "passerby");
                        MissionControl.curCinema.addLine("I'm here with a message. When I've delivered it, you can kill me.", "Stranger", "passerby");
                        MissionControl.curCinema.addLine("Mister, I really don't like waiting. How about you die now?", "Lydia", "lydia");
                        m.phase = 2;
                        return;
                    }
                }
                // Phase 2 starts only after the first dialogue reports done. The first person is
                // then rebranded with a single 'kill self wPistol' step, with true as brand's
                // third argument where most brands in this file pass false.
                if (m.phase == 2 && MissionControl.curCinema.done)
                {
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row1.Add("kill self wPistol");
                    row2.Add("kill self#0");
                    m.missionPeople[0].brand(row1, row2, true);
                    m.phase = 3;
                    return;
                }
                // Phase 3 adds each frame's elapsed time to m.timer. At 60 frames per second a
                // frame adds about 16.7 ms, so the 6000 ms threshold passes after roughly 360
                // frames. Nothing in this block zeroes the timer first, so the wait is measured
                // from whatever m.timer held on entering phase 3.
                if (m.phase == 3)
                {
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 6000)
                    {
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        // The ring sound plays once, in the same call that builds the second
                        // dialogue, because the phase moves to 4 and the method returns straight
                        // away.
                        Sound.Play("phonering");
                        MissionControl.curCinema.addLine("<There's a ringing coming from the man's front pocket>.", "Cell Phone", "cellphone");
                        MissionControl.curCinema.addLine("You know, I think we're really going to have to work on patience with you.", "Caller", "cellphone");
                        MissionControl.curCinema.addLine("I did ten years of patience, you'll understand if I'm running a little low.", "Lydia", "lydia");
                        MissionControl.curCinema.addLine("Yes, so I'll keep this short. I'm here to give you a job. You're a very special girl, Lydia. You'll find what we can offer equally so.", "Caller", "cellphone");
                        MissionControl.curCinema.addLine("Your luck. You're pushing it, and it's going to get you killed.", "Lydia", "lydia");
                        MissionControl.curCinema.addLine("You can't kill me over the phone and we both know it. Yes, you can have anything you want. Kill anyone with a thought, and no one in the world can stop you.", "Caller", "cellphone");
                        MissionControl.curCinema.addLine("But believe me when I tell you, it gets old fast. When it does, call me. I'm on this phone under Darius.", "Caller", "cellphone");
                        m.phase = 4;
                        return;
                    }
                }
                // Phase 4 closes the opening: the mission is assigned with announcement, cinematic
                // mode ends, and StartMenu is set to overview page 1 before being toggled.
                if (m.phase == 4 && MissionControl.curCinema.done)
                {
                    MissionControl.assignMission(m, true, field); //Mission 1 - Announce this here, mission 4 not given until this event
                    field.playingCinematic = false;
                    m.phase = 5;
                    StartMenu.overviewPage = 1;
                    StartMenu.showOverview = true;
                    // field.paused takes whatever StartMenu.toggle returns, so opening the menu
                    // and pausing the game happen together.
                    field.paused = StartMenu.toggle(); //opens the overview menu
                    return;
                }
            }
            // Phases 1 to 4 chain three dialogues through curCinema.done. The two mission people
            // are placed on tiles (6,1) and (1,6) between the first and second, the mission is
            // assigned in phase 4, phase 5 watches for a failing death and phase 6 counts down to
            // MissionControl.fail.
            if (m.myIndex == 4) //First Contact
            {
                if (m.phase == 1)
                {
                    // Phase 1 has no extra condition, so the call dialogue starts on the first
                    // call made while the mission is in phase 1.
                    field.startPlayingCinema(true);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                    MissionControl.curCinema.addLine("Hello, Lydia. Have you decided to accept our offer?", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("You promise it'll be fun?", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("Tell you what, for every job you do for me, I'll give you a nice game to play. Take that as your promise.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("What kind of games are we talking about?", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("How about we play one now.", "Darius", "cellphone");
                    m.phase = 2;
                    return;
                }
                if (m.phase == 2 && MissionControl.curCinema.done)
                {
                    // Both people are added to their tiles only after the first dialogue has
                    // finished, so neither is placed on the field while it plays.
                    field.findTile(6, 1).addFreshPerson(m.missionPeople[0]);
                    field.findTile(1, 6).addFreshPerson(m.missionPeople[1]);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    // The trailing 0 and 1 passed to addLine are indices into m.missionPeople, the
                    // same kind of value other blocks compute as followIndex. Here they point at
                    // the two people just placed.
                    MissionControl.curCinema.addLine("There's a girl not much older than yourself coming home from softball practice as we speak.", "Darius", "cellphone",0);
                    MissionControl.curCinema.addLine("She has no idea that her neighbor's been following her for the past three days.", "Darius", "cellphone",0);
                    m.phase = 3;
                    return;
                }
                if (m.phase == 3 && MissionControl.curCinema.done)
                {
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Right now he's waiting at her apartment. If you get closer, you might be able to make out what he's planning. Then again you might not need to.", "Darius", "cellphone",1);
                    MissionControl.curCinema.addLine("Sounds boring.", "Lydia", "lydia",1);
                    MissionControl.curCinema.addLine("Now, now, remember what I said about patience.", "Darius", "cellphone",1);
                    MissionControl.curCinema.addLine("I want you to turn the tables on them. Rip his intentions and brand them on the girl. Do whatever you want with her once you're finished.", "Darius", "cellphone",1);
                    MissionControl.curCinema.addLine("Well, I guess I can play along.", "Lydia", "lydia",1);
                    m.phase = 4;
                    return;
                }
                // Assigning the mission, and moving to phase 5, happens only after the third
                // dialogue is done, so the failure checks below cannot fire during the cutscenes.
                if (m.phase == 4 && MissionControl.curCinema.done)
                {
                    MissionControl.assignMission(m, true, field);
                    field.playingCinematic = false;
                    m.phase = 5;
                    return;
                }

                //these are rules that require the mission to be active 
                if (m.phase == 5)
                {
                    // Fails when person 0 dies while person 1 lives, or when person 1 dies before
                    // objective 0 is complete. If both die in one frame with objective 0 complete,
                    // neither clause holds and nothing fails. With objective 0 incomplete the
                    // second clause holds, and both messages below are shown.
                    if ((m.missionPeople[0].alive == false && m.missionPeople[1].alive == true) || (m.missionPeople[1].alive == false && m.getObjs()[0].isComplete() == false))
                    {
                        if (m.missionPeople[0].alive == false)
                            MissionControl.failMessage(m, "Cynthia Preston is dead.", field);
                        if (m.missionPeople[1].alive == false)
                            MissionControl.failMessage(m, "Larry Werston is dead.", field);   
                        // Moving to phase 6 and zeroing m.timer starts the delay before
                        // MissionControl.fail. The same failMessage, zero-timer and delayed-fail
                        // pattern recurs in every block below, with delays between 3000 and 5000
                        // ms.
                        m.phase = 6;
                        m.timer = 0;
                        return;
                    }
                }
                if (m.phase == 6)
                {
                    // After more than 4000 ms, fail runs and the phase becomes 7, which no check
                    // in this block handles, so the block goes idle.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 4000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 7;
                        return;
                    }
                }
            }

            // Phases 1 to 4 play the briefing, create two looping people and assign the mission.
            // After that, objectives drive the block: objective 5 reveals people 5 to 9 and jumps
            // to a call in phase 6; objectives 6 to 10 each send one of people 0 to 4 home;
            // objectives 0 to 4 mark people 5 to 9 as targets. Phases 8 to 10 play and follow a
            // second call, and phase 11 counts down to fail.
            if (m.myIndex == 6) //Boys Club
            {
                row1 = new List<string>();
                row2 = new List<string>();

                if (m.phase == 1)
                {
                    field.startPlayingCinema(true);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                    MissionControl.curCinema.addLine("Ok, mister, you win. That WAS fun. Just don't think it'll save you if we ever come face to face.", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("Well, I wouldn't worry about that one too much. Now we did have a deal: you've had your fun, now you can do something for me.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("And what would that be? ", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("You see, I'm the kind of person who likes to make a lot of friends. They're so useful to have around.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("They just never seem to have the courtesy to go away when they're not needed anymore.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("There's no such thing as a friend. People care about one person and one person only. If it's not you, they're an enemy.", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("To the contrary, friends and enemies are two words for the same thing. A friend wants you to give him something; an enemy wants to take it.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("What matters is that you get more from him than he gets from you.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("Some associates of mine stopped holding to that relationship a long time ago. Kill them.", "Darius", "cellphone");

                    m.phase = 2;
                    return;
                }
                // Phase 2 runs after the opening dialogue is done. It builds the next cinematic
                // first and creates the two extra people before adding lines to it.
                if (m.phase == 2 && MissionControl.curCinema.done)
                {
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    // Two people are created on tile (1,6), at offsets (0,0) and (10,0), with the
                    // same mall-and-home routine and a speed of 0.0405. They are appended to
                    // m.missionPeople, so their indices follow however many people the list
                    // already held; the checks below read indices 10 and 11.
                    Person brandon = MissionControl.createPerson(1, 6, new Vector2(0, 0), field);
                    brandon.assignHome(field.findTile(1, 6).getInfo().Number);
                    brandon.setName("Brandon Karl", "m");
                    brandon.setBaseColor(4);
                    brandon.addToInventory("Pistol");
                    brandon.setSpeed(0.0405f);
                    brandon.drawOffscreenArrow = true;
                    row1 = new List<string>();
                    row2 = new List<string>();
                    // row2 gets two '#'-tagged entries, one for the mall trip and one for home,
                    // while row1 holds the six steps that carry them out.
                    row2.Add("goto ShoppingMall#0");
                    row2.Add("goto Home#4");
                    row1.Add("goto ShoppingMall");
                    row1.Add("enter");
                    row1.Add("goto Home");
                    row1.Add("enter");
                    // brand is given false and startLoop is then called on the same person, the
                    // same order used for every looping routine in this file.
                    brandon.brand(row1, row2, false);
                    brandon.startLoop();
                    m.missionPeople.Add(brandon);
                    field.findTile(1, 6).addFreshPerson(brandon);

                    Person charlotte = MissionControl.createPerson(1, 6, new Vector2(10, 0), field);
                    charlotte.assignHome(field.findTile(1, 6).getInfo().Number);
                    charlotte.setName("Charlotte Karl", "w");
                    charlotte.setSpeed(0.0405f);
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("goto ShoppingMall#0");
                    row2.Add("goto Home#4");
                    row1.Add("goto ShoppingMall");
                    row1.Add("enter");
                    row1.Add("goto Home");
                    row1.Add("enter");
                    charlotte.brand(row1, row2, false);
                    charlotte.startLoop();
                    m.missionPeople.Add(charlotte);
                    field.findTile(1, 6).addFreshPerson(charlotte);
                    
                    MissionControl.curCinema.addLine("You'll find them at their lab downtown. It's crucial that you be discrete, so I don't want you getting too close to the building.", "Darius", "cellphone",0);
                    MissionControl.curCinema.addLine("It's unlikely that you'll be able to draw them out easily. But there's always a way.", "Darius", "cellphone",0);
                    m.phase = 3;
                    return;
                }
                if (m.phase == 3 && MissionControl.curCinema.done)
                {
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    // If checkPosition rejects where the player character currently stands, the
                    // character is moved 50 left and 10 up from tile (6,5)'s position before the
                    // next line plays.
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        field.character.setPosition(new Vector2(field.findTile(6, 5).getPosition().X - 50, field.findTile(6, 5).getPosition().Y - 10));
                    }                    
                    // The trailing 10 ties this line to person 10, the first person created in
                    // phase 2 if that append landed at index 10.
                    MissionControl.curCinema.addLine("One of the guards is taking a sick day to visit his daughter. Rip his intentions and see what you can find out.", "Darius", "cellphone",10);
                    m.phase = 4;
                    return;
                }
                if (m.phase == 4 && MissionControl.curCinema.done)
                {
                    MissionControl.assignMission(m, true, field);
                    field.playingCinematic = false;
                    m.phase = 5;
                    return;
                }

                //when brandon and charolette are identified
                if (m.getObjs()[5].isComplete() && m.getObjs()[5].recorded == false)
                {
                    // Runs once, on the first call that sees objective 5 complete; recorded is set
                    // at the end so later calls skip it. It shows an alert, clears person 10's
                    // colour and arrow, gives people 5 to 9 colour 3 with arrows, and rebrands
                    // person 11 to wait forever.
                    List<string> alert = new List<string>();
                    alert.Add("New Information!");
                    alert.Add("Location of target's families");
                    field.newAlert(alert);
                    //this is a lot things happening in a moment
                    m.missionPeople[10].drawOffscreenArrow = false;
                    // People 5 to 9 are switched together. The objective 6 to 10 handler below
                    // turns all five back to colour 0 without arrows, so this reveal lasts until
                    // one of those objectives completes.
                    m.missionPeople[10].setBaseColor(0);
                    m.missionPeople[5].setBaseColor(3);
                    m.missionPeople[6].setBaseColor(3);
                    m.missionPeople[7].setBaseColor(3);
                    m.missionPeople[8].setBaseColor(3);
                    m.missionPeople[9].setBaseColor(3);
                    m.missionPeople[5].drawOffscreenArrow = true;
                    m.missionPeople[6].drawOffscreenArrow = true;
                    m.missionPeople[7].drawOffscreenArrow = true;
                    m.missionPeople[8].drawOffscreenArrow = true;
                    m.missionPeople[9].drawOffscreenArrow = true;
                    row1 = new List<string>();
                    row2 = new List<string>();
                    // Person 11's new routine is a single 'wait forever' step, with one row2
                    // entry.
                    row2.Add("confused#0");
                    row1.Add("wait forever");
                    m.missionPeople[11].brand(row1, row2, false);
                    // The phase is set to 6 whatever it was, and the return defers the phase-6
                    // call to the next call of this method.
                    m.phase = 6;
                    m.timer = 0;
                    m.getObjs()[5].recorded = true;
                    return;
                }
                //when targets are identified
                for (int i = 6; i <= 10; i++)
                {
                    // Objective i, for i from 6 to 10, belongs to m.missionPeople[i - 6], so
                    // objective 8 acts on person 2. On first completion that person is sent home
                    // to wait at 'wait reachedhome', becomes a mission target with an arrow, and
                    // an unforced alert names them. People 5 to 9 then lose colour, arrows and
                    // target status.
                    if (m.getObjs()[i].isComplete() && m.getObjs()[i].recorded == false)
                    {
                        row1 = new List<string>();
                        row2 = new List<string>();
                        // The routine's last step is the exact string the reached-home check below
                        // compares against, so reaching it counts as arriving.
                        row2.Add("goto Home#0");
                        row1.Add("goto Outside");
                        row1.Add("goto Home");
                        row1.Add("enter");
                        row1.Add("wait reachedhome");
                        m.missionPeople[i - 6].brand(row1, row2, false);
                        m.missionPeople[i - 6].drawOffscreenArrow = true;
                        MissionControl.addMissionTargets(m.missionPeople[i - 6]);
                        List<string> alert = new List<string>();
                        alert.Add("Mission Update!");
                        alert.Add(m.missionPeople[i - 6].getName() + " is running home!");
                        field.newAlert(alert, false);
                        // Each completion of an objective from 6 to 10 resets all five of people 5
                        // to 9, not just one.
                        m.missionPeople[5].setBaseColor(0);
                        m.missionPeople[6].setBaseColor(0);
                        m.missionPeople[7].setBaseColor(0);
                        m.missionPeople[8].setBaseColor(0);
                        m.missionPeople[9].setBaseColor(0);
                        m.missionPeople[5].drawOffscreenArrow = false;
                        m.missionPeople[6].drawOffscreenArrow = false;
                        m.missionPeople[7].drawOffscreenArrow = false;
                        m.missionPeople[8].drawOffscreenArrow = false;
                        m.missionPeople[9].drawOffscreenArrow = false;
                        MissionControl.removeMissionTarget(m.missionPeople[5]);
                        MissionControl.removeMissionTarget(m.missionPeople[6]);
                        MissionControl.removeMissionTarget(m.missionPeople[7]);
                        MissionControl.removeMissionTarget(m.missionPeople[8]);
                        MissionControl.removeMissionTarget(m.missionPeople[9]);
                        m.getObjs()[i].recorded = true;
                        // Only phase 7 advances to 8, queuing the follow-up call. In other phases
                        // the reaction still happens but no call follows.
                        if (m.phase == 7)
                        {
                            m.timer = 0;
                            m.phase = 8;
                        }
                    }
                    //if someone makes it home
                    if (m.getObjs()[i].recorded)
                    {
                        // Runs for every recorded objective from 6 to 10, not just the one handled
                        // this call, and only in phase 10. The Count test keeps getIntentions()[0]
                        // from being read on an empty list; the first one to reach 'wait
                        // reachedhome' fails the mission.
                        if (m.missionPeople[i - 6].getIntentions().Count > 0 && m.missionPeople[i - 6].getIntentions()[0] == "wait reachedhome" && m.phase == 10)
                        {
                            MissionControl.failMessage(m, m.missionPeople[i - 6].getName() + " made it to safety", field);
                            m.phase = 11;
                            m.timer = 0;
                            return;
                        }
                    }                    
                }
                //when brandon and charolette are killed
                for (int i = 0; i < 5; i++)
                {
                    // The first completion of each of objectives 0 to 4 reapplies colour 3, arrows
                    // and target status to people 5 to 9. Each objective has its own recorded
                    // flag, so this can happen up to five times, calling addMissionTargets each
                    // time.
                    if (m.getObjs()[i].isComplete() && m.getObjs()[i].recorded == false)
                    {
                        m.missionPeople[5].setBaseColor(3);
                        m.missionPeople[6].setBaseColor(3);
                        m.missionPeople[7].setBaseColor(3);
                        m.missionPeople[8].setBaseColor(3);
                        m.missionPeople[9].setBaseColor(3);
                        m.missionPeople[5].drawOffscreenArrow = true;
                        m.missionPeople[6].drawOffscreenArrow = true;
                        m.missionPeople[7].drawOffscreenArrow = true;
                        m.missionPeople[8].drawOffscreenArrow = true;
                        m.missionPeople[9].drawOffscreenArrow = true;
                        MissionControl.addMissionTargets(m.missionPeople[5]);
                        MissionControl.addMissionTargets(m.missionPeople[6]);
                        MissionControl.addMissionTargets(m.missionPeople[7]);
                        MissionControl.addMissionTargets(m.missionPeople[8]);
                        MissionControl.addMissionTargets(m.missionPeople[9]);
                        m.getObjs()[i].recorded = true;
                    }
                }


                // Plays the call queued by the objective-5 reaction. It moves to phase 7 without
                // waiting for curCinema.done; the check below only clears field.playingCinematic
                // once that call ends. The mission then stays in phase 7 until an objective from 6
                // to 10 moves it to 8.
                if (m.phase == 6)
                {
                    field.startPlayingCinema(true);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                    MissionControl.curCinema.addLine("Very good, Lydia. This is excellent information. Your targets aren't likely to leave the lab without a little push, but if something were to happen to their families...", "Darius", "cellphone", 7);
                    m.phase = 7;
                    return;
                }
                // Clearing the flag is also what makes this test false on later calls, so it runs
                // once per phase-7 call that ends.
                if (m.phase == 7 && MissionControl.curCinema.done && field.playingCinematic)
                {
                    field.playingCinematic = false;
                }
                if (m.phase == 8)
                {
                    field.startPlayingCinema(true);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    // fam ends as i - 6 for the highest i from 6 to 10 whose objective is
                    // complete, or stays -1 if none is. With objectives 6 and 9 complete it is 3,
                    // so the line follows person 3.
                    int fam = -1;
                    for (int i = 6; i <= 10; i++)
                    {
                        if (m.getObjs()[i].isComplete())
                        {
                            fam = i - 6;
                        }
                    }
                    MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                    // The call moves to phase 9 right away; phase 9 below waits for it to end.
                    MissionControl.curCinema.addLine("Excellent, be sure not to let any of them make it home. You never know what they might try.", "Darius", "cellphone", fam);
                    m.phase = 9;
                    return;
                }
                // Once the phase-9 call ends, phase 10 arms the reached-home failure check in the
                // objective loop above.
                if (m.phase == 9 && MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                    m.phase = 10;
                    return;
                }

                //if target still alive but not identified
                if (m.phase > 2 && m.phase < 9 && m.missionPeople[10].alive == false && m.getObjs()[5].isComplete() == false)
                {
                    // Limited to phases 3 to 8. The lower bound keeps person 10 from being read
                    // before phase 2 has appended the created people.
                    MissionControl.failMessage(m, "Brandon Karl is dead.", field);
                    m.phase = 11;
                    m.timer = 0;
                    return;
                }

                //restart
                if (m.phase == 11)
                {
                    // Phase 11 is reached from either failure path above; after more than 4000 ms,
                    // fail runs and phase 12 leaves the block idle.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 4000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 12;
                        return;
                    }
                }

            }
            // Phase 1 waits for a cinematic already in curCinema to end, rebrands person 5 into a
            // buying loop and queues the briefing. Phase 2 assigns the mission; phase 3 watches
            // objectives and deaths; phase 4 counts down to fail.
            if (m.myIndex == 8) //Press Access
            {
                // Unlike the earlier blocks, phase 1 tests curCinema.done before building
                // anything, so a cinematic must already be in MissionControl.curCinema when the
                // mission reaches phase 1.
                if (m.phase == 1 && MissionControl.curCinema.done)
                {
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    // Same repositioning as the myIndex 6 block: if checkPosition rejects the
                    // character's spot, it is moved 50 left and 10 up from tile (6,5).
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        field.character.setPosition(new Vector2(field.findTile(6, 5).getPosition().X - 50, field.findTile(6, 5).getPosition().Y - 10));
                    }
                    row1 = new List<string>();
                    row2 = new List<string>();
                    // Person 5's row1 goes to the gun store, buys a pistol, goes home and ends by
                    // removing the pistol, and startLoop is called on it. The trailing 5 on the
                    // fourth briefing line points at this person.
                    row2.Add("goto GunStore#0");
                    row2.Add("goto Home#4");
                    row1.Add("goto GunStore");
                    row1.Add("enter");
                    row1.Add("buy Pistol");
                    row1.Add("goto Home");
                    row1.Add("enter");
                    row1.Add("remove Pistol");
                    m.missionPeople[5].brand(row1, row2, false);
                    m.missionPeople[5].startLoop();
                    MissionControl.curCinema.addLine("And of course, since they came there's been a veritable swarm of photographers trying to take their pictures.", "Darius", "cellphone", 4);
                    MissionControl.curCinema.addLine("I thought it might amuse you to have them go shoot their pictures with something other than a camera.", "Darius", "cellphone", 3);
                    MissionControl.curCinema.addLine("Now before you go play, I don't want you getting too close to your targets. That would spoil the fun.", "Darius", "cellphone", 1);
                    MissionControl.curCinema.addLine("Oh, and you'll find most photographers don't carry guns, so you might want to consult this guy. He seems to practically live at the gun store.", "Darius", "cellphone", 5);
                    MissionControl.curCinema.addLine("Enjoy.", "Cell Phone", "cellphone");
                    m.phase = 2;
                    return;
                }
                if (m.phase == 2 && MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                    MissionControl.assignMission(m, true, field);
                    m.phase = 3;
                    return;
                }

                // Objective 6 clears person 5's colour and arrow once, latched by its own recorded
                // flag.
                if (m.getObjs()[6].isComplete() && m.getObjs()[6].recorded == false)
                {
                    m.getObjs()[6].recorded = true;
                    m.missionPeople[5].setBaseColor(0);
                    m.missionPeople[5].drawOffscreenArrow = false;
                }
                // Objective 0 is marked done the first time objective 2 or 3 completes. Only
                // objective 2's recorded flag is set, but the test needs both flags false, so that
                // one flag also blocks later runs, including when objective 3 completes afterward.
                if ((m.getObjs()[2].isComplete() || m.getObjs()[3].isComplete()) && (m.getObjs()[2].recorded == false && m.getObjs()[3].recorded == false))
                {
                    m.getObjs()[2].recorded = true;
                    m.getObjs()[0].done();
                }
                // The same pairing, with objectives 4 and 5 feeding objective 1 and objective 4's
                // flag as the latch.
                if ((m.getObjs()[4].isComplete() || m.getObjs()[5].isComplete()) && (m.getObjs()[4].recorded == false && m.getObjs()[5].recorded == false))
                {
                    m.getObjs()[4].recorded = true; 
                    m.getObjs()[1].done();
                }

                // Fails in phase 3 once people 2, 3 and 4 are all dead.
                if (m.missionPeople[2].alive == false && m.missionPeople[3].alive == false && m.missionPeople[4].alive == false && m.phase == 3)
                {
                    MissionControl.failMessage(m, "All the photographers are dead.", field);
                    m.phase = 4;
                    m.timer = 0;
                    return;
                }
                // The objective pairing checks above run before these death checks. A kill that
                // completes objective 2 or 3 in the same frame as person 0's death therefore marks
                // objective 0 done in time to avoid this failure.
                if (m.getObjs()[0].isComplete() == false && m.missionPeople[0].alive == false && m.phase == 3)
                {
                    MissionControl.failMessage(m, "Mark Rave's death did not meet the mission conditions.", field);
                    m.phase = 4;
                    m.timer = 0;
                    return;
                }
                if (m.getObjs()[1].isComplete() == false && m.missionPeople[1].alive == false && m.phase == 3)
                {
                    MissionControl.failMessage(m, "Saul Chase's death did not meet the mission conditions.", field);
                    m.phase = 4;
                    m.timer = 0;
                    return;
                }
                if (m.phase == 4)
                {
                    // After more than 4000 ms, fail runs and phase 5 ends this block's handling.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 4000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 5;
                        return;
                    }
                }
            }
            // m.countDown drives this block. Phase 1 repositions the player and highlights tiles
            // during the briefing, phase 2 swaps the rings and assigns the mission, phases 3 and 4
            // tick the countdown and give a 25-second warning. At zero, phase 5 sends person 0 to
            // tile (3,6) with people 1 to 4 following, and fails on delivery, on a follower
            // holding the eyes, or on the eyes being lost.
            if (m.myIndex == 10) //Mole Hunt
            {
                row1 = new List<string>();
                row2 = new List<string>();

                // While the briefing's follow has an entry and its next one is 5, the player
                // character is moved just below tile (4,3) if checkPosition rejects its spot.
                // Count is tested first so Peek is never called on an empty follow.
                if (m.phase == 1 && MissionControl.curCinema.follow.Count > 0 && MissionControl.curCinema.follow.Peek() == 5)
                {
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        field.character.setPosition(new Vector2(field.findTile(4, 3).getPosition().X, field.findTile(4, 3).getPosition().Y + 10));
                    }
                }
                // Phase 1 has no return here, so the phase-2 check below runs in the same call; it
                // goes on only once this new cinematic reports done.
                if (m.phase == 1 && MissionControl.curCinema.done)
                {
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    // Eight tiles get red rings for the length of the dialogue.
                    field.findTile(2, 3).enableRing(Color.Red);
                    field.findTile(2, 4).enableRing(Color.Red);
                    field.findTile(3, 3).enableRing(Color.Red);
                    field.findTile(3, 4).enableRing(Color.Red);
                    field.findTile(2, 5).enableRing(Color.Red);
                    field.findTile(3, 5).enableRing(Color.Red);
                    field.findTile(3, 6).enableRing(Color.Red);
                    field.findTile(2, 6).enableRing(Color.Red);
                    // Setting both the scale and its destination to 1 snaps the zoom instead of
                    // easing it; phase 2 sets only the destination back to 2.
                    field.scale = 1;
                    field.scaleDestination = 1;
                    MissionControl.curCinema.addLine("There are snipers stationed on the rooftops of each of these buildings.", "Darius", "cellphone", 2);
                    MissionControl.curCinema.addLine("If you come within range of their equipment, alarm bells will start ringing and they'll fire. So, word of advice, don't get too close.", "Darius", "cellphone", 3);
                    MissionControl.curCinema.addLine("And, of course, you'll have to deal with the guards like I taught you. Think you're up to it?", "Darius", "cellphone", 1);
                    MissionControl.curCinema.addLine("You have to ask?", "Lydia", "lydia", 1);
                    MissionControl.curCinema.addLine("Well, either way, clock's ticking. Good luck.", "Darius", "cellphone", 1);
                    m.phase = 2;
                }
                if (m.phase == 2 && MissionControl.curCinema.done)
                {
                    // Seven rings are disabled; tile (3,3) is never disabled and is instead
                    // re-enabled in a custom colour. Tile (3,4) is disabled and then re-enabled in
                    // yellow.
                    field.findTile(2, 3).disableRing();
                    field.findTile(2, 4).disableRing();
                    field.findTile(3, 4).disableRing();
                    field.findTile(2, 5).disableRing();
                    field.findTile(3, 5).disableRing();
                    field.findTile(3, 6).disableRing();
                    field.findTile(2, 6).disableRing();
                    // The colour is built from the RGB bytes 249, 106 and 11 divided by 255, since
                    // this Color constructor takes components from 0 to 1.
                    Color ringc = new Color(new Vector3(249 / 255f, 106 / 255f, 11 / 255f));
                    field.findTile(3, 3).enableRing(ringc);
                    field.findTile(3, 4).enableRing(Color.Yellow);
                    field.playingCinematic = false;
                    // scaleDestination 2 reverses the phase-1 zoom, and the mission is assigned in
                    // the same step.
                    field.scaleDestination = 2;
                    MissionControl.assignMission(m, true, field);
                    m.phase = 3;
                }
                // When countDown reaches zero or below in phase 3 or 4, person 0 is branded to go
                // out, walk to tile (3,6), enter and go inside, and becomes a mission target.
                // Moving to phase 5 keeps this from running again.
                if (m.countDown <= 0 && (m.phase == 3 || m.phase == 4))
                {
                    row1 = new List<string>();
                    row2 = new List<string>();
                    // The text between the @ marks is what person 0 states as its intention while
                    // carrying this routine.
                    row2.Add("custom @I'm transferring the eyes@#0");
                    row1.Add("goto Outside");
                    row1.Add("goto CustomT," + field.findTile(3, 6).getInfo().Number);
                    row1.Add("enter");
                    row1.Add("goto Inside");
                    m.missionPeople[0].brand(row1, row2, false); //status B
                    MissionControl.addMissionTargets(m.missionPeople[0]);
                    // i runs from 1 to 4, so four people get the same looping routine: target 0#0,
                    // follow the branded, shoot with a pistol, at speed 0.044.
                    for (int i = 1; i < 5; i++)
                    {
                        row1 = new List<string>();
                        row2 = new List<string>();
                        row2.Add("custom @I'm protecting Ralph Taymer@#0"); 
                        row1.Add("target 0#0");
                        row1.Add("wait followbranded");
                        row1.Add("kill target wPistol");
                        m.missionPeople[i].brand(row1, row2, false);
                        m.missionPeople[i].startLoop();
                        m.missionPeople[i].setSpeed(0.044f);
                    }
                    // Phase 5 also stops the countdown ticking, because the else-if below only
                    // ticks in phases 3 and 4.
                    m.phase = 5;
                }
                else if (m.phase == 3 || m.phase == 4)
                {
                    // Ticks only while the field is not paused. It uses the integer Milliseconds
                    // component, so a 16.67 ms frame subtracts 16. Being an else-if, it skips the
                    // call in which the launch above runs.
                    if (field.paused == false)
                        m.countDown = m.countDown - gameTime.ElapsedGameTime.Milliseconds;
                }
                // Fires once, because it also moves phase 3 to 4, and phase 4 keeps ticking and
                // still launches at zero. If countDown started at 60000, the alert would appear
                // after about 35 seconds of unpaused play.
                if (m.countDown < 25000 && m.phase == 3)
                {
                    List<string> alert = new List<string>();
                    alert.Add("Mission Update");
                    alert.Add("The courier leaves in 25 seconds!");
                    field.newAlert(alert);
                    m.phase = 4;
                }

                // Runs in every phase of this mission. Each living person in
                // MissionControl.brandedList standing on tile (9,6) whose hasMissionEyes is false
                // is rebranded to kill themselves with their hands. The test is repeated on every
                // call, so it also applies to people who arrive later.
                foreach (Person pp in MissionControl.brandedList)
                {
                    if (pp.getTileInfo().Number == field.findTile(9, 6).getInfo().Number && pp.alive == true)
                    {
                        if (pp.hasMissionEyes == false)
                        {
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("kill self wHands#0");
                            row1.Add("kill self wHands");
                            pp.brand(row1, row2, false);
                        }
                    }
                }

                // When objectives 1 to 4 are all complete, countDown is capped at 30000 once,
                // latched by objective 1's recorded flag. A lower remaining time is kept: 52000
                // becomes 30000, while 18000 stays 18000.
                if (m.getObjs()[1].isComplete() && m.getObjs()[2].isComplete() && m.getObjs()[3].isComplete() && m.getObjs()[4].isComplete() && m.getObjs()[1].recorded == false)
                {
                    m.getObjs()[1].recorded = true;
                    if (m.countDown > 30000)
                    {
                        m.countDown = 30000;
                    }
                }

                // Fails in phase 5 once person 0 is indoors on tile (3,6), the last destination of
                // its routine.
                if (m.missionPeople[0].indoors && m.phase == 5 && m.missionPeople[0].getTileInfo().Number == field.findTile(3, 6).getInfo().Number)
                {
                    MissionControl.failMessage(m, "The courier has delivered the eyes.", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                // Any of people 1 to 4 holding the eyes fails the mission; only these four have
                // the following routine.
                if ((m.missionPeople[1].hasMissionEyes || m.missionPeople[2].hasMissionEyes || m.missionPeople[3].hasMissionEyes || m.missionPeople[4].hasMissionEyes) && m.phase == 5)
                {
                    MissionControl.failMessage(m, "The guards have recovered the eyes.", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                // A null MissionControl.eyeBearer during phase 5 counts as the eyes being lost.
                // These three checks run in order, so the first one that holds supplies the
                // message.
                if (MissionControl.eyeBearer == null && m.phase == 5)
                {
                    MissionControl.failMessage(m, "The eyes have been lost.", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                if (m.phase == 6)
                {
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 4000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 7;
                        return;
                    }
                }
            }
            // Objectives come in pairs. Completing 1 or 2 marks 0 done, completing 4 or 5 marks 3
            // done, and whichever side finishes second plays a call and moves the phase on. Phase
            // 2 appends objectives 6 to 11, whose hidden entries feed 6 and 9 the same way in
            // phase 3. Phase 4 appends two kill objectives for people 4 and 5, and deaths that
            // break these conditions lead to phase 6 and fail.
            if (m.myIndex == 12) //Departmental
            {
                row1 = new List<string>();
                row2 = new List<string>();

                // Clears cinematic mode and assigns the mission. Because playingCinematic is
                // cleared here, this runs again in phase 1 only if something sets it back to true.
                if (m.phase == 1 && MissionControl.curCinema.done && field.playingCinematic)
                {
                    field.playingCinematic = false;
                    MissionControl.assignMission(m, true, field);
                }
                if (m.phase == 1)
                {
                    // If objective 1 or 2 is complete, objective 0 is marked done while objective
                    // 3 is still open. Otherwise both sides are finished, and the call starts
                    // along with phase 2. The test repeats every call, so done() on objective 0 is
                    // called on each frame until objective 3 completes.
                    if (m.getObjs()[1].isComplete() || m.getObjs()[2].isComplete())
                    {
                        if (m.getObjs()[3].isComplete() == false)
                        {
                            m.getObjs()[0].done();
                        }
                        else
                        {
                            m.phase = 2;

                            field.startPlayingCinema(true);
                            MissionControl.curCinema = new Cinematic(m.myIndex);
                            MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                            MissionControl.curCinema.addLine("They're dead, Darius, but do tell me we're not going to leave the drones alive.", "Lydia", "lydia");
                            MissionControl.curCinema.addLine("Don't worry, everything comes around. There's always somebody at the top, but remember to look below.", "Darius", "cellphone");
                            MissionControl.curCinema.addLine("There are two janitors who work these office buildings. I doubt they'd mind one less cube to clean.", "Darius", "cellphone");
                        }
                    }
                    // The mirror case: objective 4 or 5 marks 3 done while 0 is open, or starts
                    // the same call if 0 is already complete.
                    if (m.getObjs()[4].isComplete() || m.getObjs()[5].isComplete())
                    {
                        if (m.getObjs()[0].isComplete() == false)
                        {
                            m.getObjs()[3].done();
                        }
                        else
                        {
                            m.phase = 2;

                            field.startPlayingCinema(true);
                            MissionControl.curCinema = new Cinematic(m.myIndex);
                            MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                            MissionControl.curCinema.addLine("They're dead, Darius, but do tell me we're not going to leave the drones alive.", "Lydia", "lydia");
                            MissionControl.curCinema.addLine("Don't worry, everything comes around. There's always somebody at the top, but remember to look below.", "Darius", "cellphone");
                            MissionControl.curCinema.addLine("There are two janitors who work these office buildings. I doubt they'd mind one less cube to clean.", "Darius", "cellphone");
                        }
                    }
                }
                // While the phase-2 call is playing, the return skips everything below, including
                // the death checks.
                if (m.phase == 2 && MissionControl.curCinema.done == false)
                {
                    return;
                }
                // After the call, six objectives are appended at indices 6 to 11, which relies on
                // getObjs() holding exactly six before this. The 'impossible' entries at 6 and 9
                // stay visible, while 7, 8, 10 and 11 are hidden. People 2 and 3 become targets
                // with colour 2, and people 4 and 5 get colour 3 and arrows.
                if (m.phase == 2 && MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                    // Each visible 'impossible' objective is followed by two hidden kill
                    // objectives naming MP4 and MP5 as the killer, which phase 3 uses to complete
                    // the visible one.
                    m.addObjective("impossible", 1, "Kill Mark Halls using a Janitor");
                    m.addObjective("kill MP2 wAnything wMP4", 1);
                    m.getObjs()[7].hidden = true;
                    m.addObjective("kill MP2 wAnything wMP5", 1);
                    m.getObjs()[8].hidden = true;
                    m.addObjective("impossible", 1, "Kill Samantha Parker using a Janitor");
                    m.addObjective("kill MP3 wAnything wMP4", 1);
                    m.getObjs()[10].hidden = true;
                    m.addObjective("kill MP3 wAnything wMP5", 1);
                    m.getObjs()[11].hidden = true;
                    m.getObjs()[0].done();
                    m.getObjs()[3].done();
                    m.missionPeople[2].setBaseColor(2);
                    m.missionPeople[3].setBaseColor(2);
                    m.missionPeople[4].setBaseColor(3);
                    m.missionPeople[5].setBaseColor(3);
                    m.missionPeople[4].drawOffscreenArrow = true;
                    m.missionPeople[5].drawOffscreenArrow = true;
                    MissionControl.addMissionTargets(m.missionPeople[2]);
                    MissionControl.addMissionTargets(m.missionPeople[3]);
                    m.phase = 3;
                }
                // Phase 3 repeats the phase-1 pairing one level down. Hidden 7 or 8 completes 6
                // while 9 is open, hidden 10 or 11 completes 9 while 6 is open, and the side that
                // finishes second starts the phase-4 call.
                if (m.phase == 3)
                {
                    if (m.getObjs()[7].isComplete() || m.getObjs()[8].isComplete())
                    {
                        if (m.getObjs()[9].isComplete() == false)
                        {
                            m.getObjs()[6].done();
                        }
                        else
                        {
                            m.phase = 4;

                            field.startPlayingCinema(true);
                            MissionControl.curCinema = new Cinematic(m.myIndex);
                            MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                            MissionControl.curCinema.addLine("Yes, before you ask, you can play with the janitors too, but make it quick -- I've got another job waiting for you.", "Darius", "cellphone");
                            MissionControl.curCinema.addLine("You know me too well.", "Lydia", "lydia");
                        }
                    }
                    if (m.getObjs()[10].isComplete() || m.getObjs()[11].isComplete())
                    {
                        if (m.getObjs()[6].isComplete() == false)
                        {
                            m.getObjs()[9].done();
                        }
                        else
                        {
                            m.phase = 4;

                            field.startPlayingCinema(true);
                            MissionControl.curCinema = new Cinematic(m.myIndex);
                            MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone");
                            MissionControl.curCinema.addLine("Yes, before you ask, you can play with the janitors too, but make it quick -- I've got another job waiting for you.", "Darius", "cellphone");
                            MissionControl.curCinema.addLine("You know me too well.", "Lydia", "lydia");
                        }
                    }
                }
                // As in phase 2, the return holds back every later check while the phase-4 call
                // plays.
                if (m.phase == 4 && MissionControl.curCinema.done == false)
                {
                    return;
                }
                // Appends kill objectives for people 4 and 5 at indices 12 and 13, marks 9 and 6
                // done again, and makes people 4 and 5 targets with colour 2. Phase 5 has no
                // handler of its own here beyond the death checks.
                if (m.phase == 4 && MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                    m.addObjective("kill MP4 wAnything wAnyone", 1, "Kill Peter Brick");
                    m.addObjective("kill MP5 wAnything wAnyone", 1, "Kill Jessica Francis");
                    m.getObjs()[9].done();
                    m.getObjs()[6].done();
                    m.missionPeople[4].setBaseColor(2);
                    m.missionPeople[5].setBaseColor(2);
                    MissionControl.addMissionTargets(m.missionPeople[4]);
                    MissionControl.addMissionTargets(m.missionPeople[5]);
                    m.phase = 5;
                }
                // All death checks require phase below 6 so they stop once a failure is under way.
                // Person 0's death fails unless objective 0 is already complete.
                if (m.phase < 6 && m.missionPeople[0].alive == false && m.getObjs()[0].isComplete() == false)
                {
                    MissionControl.failMessage(m, "Barbara Mitchell's death did not meet the mission conditions", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 6 && m.missionPeople[1].alive == false && m.getObjs()[3].isComplete() == false)
                {
                    MissionControl.failMessage(m, "Richard Pick's death did not meet the mission conditions", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                // Any death of person 2 or 3 before phase 3 fails, since their objectives 6 and 9
                // only exist from then on. Short-circuiting on m.phase < 3 also keeps getObjs()[6]
                // and [9] from being read before they are appended.
                if (m.phase < 6 && m.missionPeople[2].alive == false && (m.phase < 3 || m.getObjs()[6].isComplete() == false))
                {
                    MissionControl.failMessage(m, "Mark Hall's death did not meet the mission conditions", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 6 && m.missionPeople[3].alive == false && (m.phase < 3 || m.getObjs()[9].isComplete() == false))
                {
                    MissionControl.failMessage(m, "Samantha Parker's death did not meet the mission conditions", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                // Before phase 5, any death of person 4 or 5 fails; from phase 5, when their kill
                // objectives exist, these checks stop.
                if (m.phase < 5 && m.missionPeople[4].alive == false)
                {
                    MissionControl.failMessage(m, "Peter Brandon's death did not meet the mission conditions", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 5 && m.missionPeople[5].alive == false)
                {
                    MissionControl.failMessage(m, "Jessica Francis's death did not meet the mission conditions", field);
                    m.phase = 6;
                    m.timer = 0;
                    return;
                }
                if (m.phase == 6)
                {
                    // This block's delay is 5000 ms; at about 16.7 ms per frame that is roughly
                    // 300 frames.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 5000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 7;
                        return;
                    }
                }
            }
            // People 0 to 3 each own the objective at the same index and are paired 0 with 1 and 2
            // with 3. Each also has a guard at index i + 9 that is recreated whenever it is dead
            // and its charge is indoors. Completing a person's objective makes them kill
            // themselves if alive, sends any of the other three who can see them to tile (6,4),
            // and rebrands their partner. Person 4 owns objective 4, and phase 2 counts down to
            // fail.
            if (m.myIndex == 14) //Janitor Backup
            {
                row1 = new List<string>();
                row2 = new List<string>();

                // Checked every call, so person 4's targetFlag is set back to 'random' whenever it
                // has no target.
                if (m.missionPeople[4].getTarget() == null)
                    m.missionPeople[4].targetFlag = "random";

                // Phase 0 ends once the opening cinematic is done. There is no return, so the rest
                // of the block runs in the same call.
                if (m.phase == 0 && MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                    MissionControl.assignMission(m, true, field);
                    m.phase = 1;
                }
                // While the opening still plays and its followPeek is not -1, the player character
                // is moved 20 up and left of tile (6,1) whenever checkPosition rejects its spot.
                if (m.phase == 0 && MissionControl.curCinema.done == false && MissionControl.curCinema.followPeek() != -1)
                {
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        field.character.setPosition(new Vector2(field.findTile(6, 1).getPosition().X - 20, field.findTile(6, 1).getPosition().Y - 20));
                    }
                }

                //when targets are identified

                for (int i = 0; i < 4; i++)
                {
                    // Runs once per person i, on the first call that sees objective i complete,
                    // latched by recorded at the end.
                    if (m.getObjs()[i].isComplete() && m.getObjs()[i].recorded == false)
                    {
                        // A living person's loop is stopped before the new one-step routine is
                        // branded, so the new routine is not combined with a loop left running.
                        if (m.missionPeople[i].alive)
                        {
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("kill self#0");
                            row1.Add("kill self wHands");
                            m.missionPeople[i].stopLoop();
                            m.missionPeople[i].brand(row1, row2, false);
                        }
                        // alert starts empty and is filled only when a witness is found. Clearing
                        // it before each fill keeps it at exactly two lines however many witnesses
                        // there are.
                        List<string> alert = new List<string>();                       

                        for (int j = 0; j < 4; j++)
                        {
                            // Each of the other three who has line of sight to person i gets a new
                            // row1: walk to tile (6,4), enter, go inside, go outside, then the
                            // entries of their own loop that are not target or wait steps.
                            if (j != i && m.missionPeople[j].lineOfSight(m.missionPeople[i]))
                            {
                                row1 = new List<string>();
                                row2 = new List<string>();
                                List<string> bits = new List<string>();
                                row2.Add("custom @I'm running to the safehouse@#0");
                                row1.Add("goto CustomT," + field.findTile(6, 4).getInfo().Number);
                                row1.Add("enter");
                                row1.Add("goto Inside");
                                row1.Add("goto Outside");
                                // Only the entries of loopIntentions that are not target or wait
                                // steps are copied.
                                foreach (string s in m.missionPeople[j].loopIntentions)
                                {
                                    if (!s.StartsWith("target") && !s.StartsWith("wait"))
                                    {
                                        row1.Add(s);
                                        bits.Add(s);
                                    }
                                }
                                // loopIntentions is replaced with the same filtered entries, so
                                // once the witness routine runs out their loop no longer contains
                                // target or wait steps.
                                m.missionPeople[j].loopIntentions = bits;
                                m.missionPeople[j].brand(row1, row2, false);
                                alert.Clear();
                                alert.Add("Mission Update");
                                alert.Add("The targets are running for the safehouse!");
                            }
                        }
                        if (alert.Count > 0)
                            field.newAlert(alert, true);

                        // partnerIndex pairs 0 with 1 and 2 with 3; the initial 0 is always
                        // overwritten, because i only runs from 0 to 3.
                        int partnerIndex;
                        partnerIndex = 0;
                        if (i == 0)
                            partnerIndex = 1;
                        if (i == 1)
                            partnerIndex = 0;
                        if (i == 2)
                            partnerIndex = 3;
                        if (i == 3)
                            partnerIndex = 2;

                        row1 = new List<string>();
                        row2 = new List<string>();
                        // Uses the first space-separated word of the dead person's name. The
                        // partner is rebranded only if alive; otherwise row1 and row2 are built
                        // but not used.
                        row2.Add("custom @I'm can't believe that " + m.missionPeople[i].getName().Split(' ')[0] + " is dead@#0");
                        if (m.missionPeople[partnerIndex].alive)
                        {
                            // The partner's current intentions, minus target and wait steps,
                            // become its new row1.
                            foreach (string s in m.missionPeople[partnerIndex].getIntentions())
                            {
                                if (!s.StartsWith("target") && !s.StartsWith("wait"))
                                {
                                    row1.Add(s);
                                }
                            }
                            m.missionPeople[partnerIndex].brand(row1, row2, false);
                        }

                        // recorded is set whether or not the person was alive, so a dead person's
                        // objective is handled only once.
                        m.getObjs()[i].recorded = true;
                    }


                    // Checked on every call for each i from 0 to 3. While person i is indoors and
                    // the person at i + 9 is dead, a replacement is created and stored at i + 9.
                    // This repeats each time that guard dies; with i = 2 the guard goes to index
                    // 11 and its routine targets 0#2.
                    if (m.missionPeople[i].indoors)
                    {
                        if (m.missionPeople[i + 9].alive == false)
                        {
                            // The offset is (97.5, 150), since 600 / 4 is 150 in integer
                            // arithmetic.
                            Person bodyguard = MissionControl.createPerson(6, 4, new Vector2(97.5f, 600 / 4), field);
                            bodyguard.assignHome(field.findTile(6, 4).getInfo().Number);
                            bodyguard.drawOffscreenArrow = true;
                            bodyguard.setBaseColor(5);
                            bodyguard.addToInventory("Pistol");
                            bodyguard.setTrait("Single Minded");
                            bodyguard.drawPermaBox = true;
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("custom @I'm protecting my client@#0");
                            // 'target 0#' plus i aims the guard at the person it replaces a guard
                            // for, and it then follows the branded and shoots.
                            row1.Add("target 0#" + i);
                            row1.Add("wait followbranded");
                            row1.Add("kill target wPistol");
                            bodyguard.brand(row1, row2, false);
                            bodyguard.startLoop();
                            // Because the guard has baseColor 5 and is stored in m.missionPeople,
                            // the guard-list loop at the top of this method adds it to
                            // MissionControl.guardsList on the next call.
                            m.missionPeople[i + 9] = bodyguard;
                            field.findTile(6, 4).addFreshPerson(m.missionPeople[i + 9]);
                        }
                    }

                    //if target still alive but not identified
                    if (m.phase < 2 && m.missionPeople[i].alive == false && m.getObjs()[i].isComplete() == false)
                    {
                        // Only counts before phase 2. The return also stops the remaining people
                        // in the loop from being checked on this call.
                        MissionControl.failMessage(m, m.missionPeople[i].getName() + " died before he could be interrogated", field);
                        m.phase = 2;
                        m.timer = 0;
                        return;
                    }

                }

                // Clears person 4's colour and arrow once, latched by objective 4's recorded flag.
                if (m.getObjs()[4].isComplete() && m.getObjs()[4].recorded == false)
                {
                    m.missionPeople[4].setBaseColor(0);
                    m.missionPeople[4].drawOffscreenArrow = false;
                    m.getObjs()[4].recorded = true;
                }

                //if target still alive but not identified
                if (m.phase < 2 && m.missionPeople[4].alive == false && m.getObjs()[4].isComplete() == false)
                {
                    // Person 4 dying before objective 4 completes fails the same way, as long as
                    // no failure has started.
                    MissionControl.failMessage(m, m.missionPeople[4].getName() + " died before you could rip his intentions", field);
                    m.phase = 2;
                    m.timer = 0;
                    return;
                }

                //restart
                if (m.phase == 2)
                {
                    // After more than 5000 ms, fail runs and phase 3 leaves the block idle.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 5000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 3;
                        return;
                    }
                }

            }
            // Phase 0 shows a dart effect, brands person 7 to shoot himself after a wait, and
            // counts m.timer past 5000 ms before the briefing. Phase 1 assigns the mission and
            // positions the player. Once countDown runs out, person 0 appears on tile (12,10), and
            // after its death people 2 to 4 appear on tiles (11,6) to (11,8); bodies there and the
            // package carrier complete objectives. Failures go to phase 5.
            if (m.myIndex == 16) //Found Item
            {
                // Phase 0 waits first for the cinematic already in curCinema to end, then for
                // m.timer to pass 5000; the timer only grows in the else branch below.
                if (m.phase == 0 && MissionControl.curCinema.done)
                {
                    if (m.timer > 5000)
                    {
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        field.startPlayingCinema(false);
                        MissionControl.curCinema.addLine("Lydia...what's going on?", "Darius", "cellphone");
                        MissionControl.curCinema.addLine("I don't know...this guy shot me with some kind of dart. He's dead, but what is it?", "Lydia", "lydia");
                        MissionControl.curCinema.addLine("It looks like things haven't changed much since I left Talon.", "Darius", "cellphone");
                        MissionControl.curCinema.addLine("It's a neurotoxin we developed to temporarily disable a Hypno's abilities.", "Darius", "cellphone");
                        MissionControl.curCinema.addLine("Your condition will get worse the more you use them, but you should be able to brand a few people before you're completely powerless.", "Darius", "cellphone");
                        MissionControl.curCinema.addLine("That's when they'll try to take you.", "Darius", "cellphone");
                        MissionControl.curCinema.addLine("But there's an agent to counteract it, and from the company logs it looks like a shipment came in earlier today.", "Darius", "cellphone");
                        MissionControl.curCinema.addLine("When we're ready, I can send a fake signal for someone from this building to pick it up. Reach him before he gets to the shipping depot, and your branded can kill him and take his ID.", "Darius", "cellphone", 0);
                        MissionControl.curCinema.addLine("But you'll need to be able to send that same branded to pick up the antidote. Check around the city's other depot for someone whose intentions you can rip.", "Darius", "cellphone", 6);
                        MissionControl.curCinema.addLine("Once your branded has the package, send him out of the area and you'll be able to pick it up.", "Darius", "cellphone", 0);
                        MissionControl.curCinema.addLine("Be careful, though. Once you kill him, an alarm will sound, calling off-duty guards out of these buildings.", "Darius", "cellphone", 2);
                        MissionControl.curCinema.addLine("If you leave a branded for them to target, they'll assume they've handled the situation and head back in.", "Darius", "cellphone", 4);
                        MissionControl.curCinema.addLine("You'll only be able to brand five people before the toxin kicks in, so make them count.", "Darius", "cellphone");
                        MissionControl.curCinema.addLine("Call me once you have them in position.", "Darius", "cellphone");
                        m.phase = 1;
                    }
                    else
                    {
                        // m.timer is 0 only on the first pass, so the message box, rumble, brand
                        // and sound happen once, and the timer is then increased in the same call.
                        // A frame shorter than 1 ms would add 0 through the integer Milliseconds
                        // and repeat this setup.
                        if (m.timer == 0)
                        {
                            // The special box is built at (0,0) with absolute width, one line, a
                            // dark red box colour and an animation sequence of expand, flash, wait
                            // 2000 and collapse, then made visible through showSpcBox.
                            field.character.specialBox = new MsgBox(new Vector2(0, 0), 100);
                            field.character.specialBox.absoluteWidth = true;
                            field.character.specialBox.addLine("#@lydiadart", 100, true);
                            field.character.specialBox.boxColor = Color.DarkRed;
                            field.character.specialBox.addAnimation("expand 1");
                            field.character.specialBox.addAnimation("flash");
                            field.character.specialBox.addAnimation("wait 2000");
                            field.character.specialBox.addAnimation("collapse 1");
                            field.character.specialBox.setBG(false);
                            field.character.showSpcBox = true;

                            Rumble.makeRumble(0.3f, 0.6f, 600);
                            // Person 7's routine waits 1000 ms and then kills himself with a
                            // pistol.
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("kill self#0");
                            row1.Add("wait #1000");
                            row1.Add("kill self wPistol");
                            m.missionPeople[7].brand(row1, row2, false);

                            Sound.Play("dart");
                        }
                        // Integer Milliseconds is used, so at 16.67 ms per frame the 5000 ms wait
                        // takes about 313 frames instead of 300.
                        m.timer = m.timer + gameTime.ElapsedGameTime.Milliseconds;
                    }
                }
                // Runs once per cinematic in phase 1, because it clears the playingCinematic flag
                // it tests.
                if (m.phase == 1 && MissionControl.curCinema.done && field.playingCinematic)
                {
                    field.playingCinematic = false;
                    MissionControl.assignMission(m, m.announce, field);
                }

                // While a phase-1 cinematic plays with a follow entry, the player character is
                // moved 20 up and left of tile (10,6) if checkPosition rejects its spot.
                if (m.phase == 1 && field.playingCinematic && MissionControl.curCinema.followPeek() != -1)
                {
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        field.character.setPosition(new Vector2(field.findTile(10, 6).getPosition().X - 20, field.findTile(10, 6).getPosition().Y - 20));
                    }
                }

                // Objective 0 completing turns off the player character's abilities once, latched
                // by its recorded flag.
                if (m.getObjs()[0].isComplete() && m.getObjs()[0].recorded == false)
                {
                    field.character.hasAbilities = false;
                    m.getObjs()[0].recorded = true;
                }

                //when you kill darius' henchman
                if (m.getObjs()[7].isComplete() && m.missionPeople[6].myColor == 4)
                {
                    // The myColor test limits this reset to while person 6 still shows colour 4.
                    m.missionPeople[6].setBaseColor(0);
                    m.missionPeople[6].drawOffscreenArrow = false;
                }

                // The spawning and objective work runs only after countDown has reached zero;
                // until then the else branch ticks it down.
                if (m.countDown <= 0)
                {
                    if (m.phase == 1)
                    {
                        // Person 0's alive flag is forced true before it is added to tile (12,10).
                        // Leaving phase 1 keeps this spawn from repeating.
                        m.missionPeople[0].alive = true;
                        field.findTile(12, 10).addFreshPerson(m.missionPeople[0]);
                        m.phase = 2;
                    }
                    // Phase 2 waits for person 0's death; phase 3 then lasts a single call, adding
                    // people 2 to 4 in the loop below before being turned into 4.
                    if (m.phase == 2 && m.missionPeople[0].alive == false)
                    {
                        m.phase = 3;
                    }
                    // i from 2 to 4 maps to tiles (11, 4 + i), that is (11,6), (11,7) and (11,8),
                    // and to objectives 2 to 4.
                    for (int i = 2; i < 5; i++)
                    {
                        if (m.phase == 3)
                        {
                            field.findTile(11, 4 + i).addFreshPerson(m.missionPeople[i]);
                        }
                        // Scanned on every call once the countdown has ended, whatever the phase.
                        foreach (Person cp in field.findTile(11, 4 + i).getPop())
                        { 
                            // A dead person on the tile who was branded by the player completes
                            // objective i. The incomplete-objective test means only the first such
                            // body found triggers the routine.
                            if (cp.alive == false && cp.branded == true && cp.byPlayer == true && m.getObjs()[i].isComplete() == false) //if p is dead
                            {
                                m.getObjs()[i].done();
                                row1 = new List<string>();
                                row2 = new List<string>();
                                row2.Add("goto Home#0");
                                // Person i goes to the body's tile, then to its exact position,
                                // waits 2000 ms, enters, goes inside and waits forever. The
                                // coordinates are formatted with Menu.USA so the decimal separator
                                // does not depend on the machine's culture.
                                row1.Add("goto CustomT," + cp.getTileInfo().Number);
                                row1.Add("goto Custom," + cp.getPosition().X.ToString(Menu.USA) + "," + cp.getPosition().Y.ToString(Menu.USA) + ",0");
                                row1.Add("wait #2000");
                                row1.Add("enter");
                                row1.Add("goto Inside");
                                row1.Add("wait forever");
                                m.missionPeople[i].brand(row1, row2, false);                                 
                            }
                        }
                        // Objective 1 completes when a player-branded person in brandedList has
                        // hasMissionEyes, carries 'Package', and checkPosition accepts their world
                        // position, the tile's position plus their position within it. The test
                        // sits inside the i loop, so it is evaluated three times per call.
                        foreach (Person cp in MissionControl.brandedList)
                        {
                            if (cp.hasMissionEyes && cp.branded && cp.byPlayer && cp.getInventory().Contains("Package") && field.character.checkPosition(new Vector2(cp.getTileInfo().Position.X + cp.getPosition().X, cp.getTileInfo().Position.Y + cp.getPosition().Y)))
                            {
                                m.getObjs()[1].done();
                            }
                        }
                    }
                    // Turning phase 3 into 4 after the loop means the placement in the loop
                    // happens on exactly one call.
                    if (m.phase == 3)
                        m.phase = 4;
                }
                else
                {
                    // Counts down with integer Milliseconds, only while the field is not paused.
                    if (field.paused == false)
                        m.countDown = m.countDown - gameTime.ElapsedGameTime.Milliseconds;
                    // Completing objective 6 forces countDown to 0, so the spawning branch above
                    // runs from the next call.
                    if (m.getObjs()[6].isComplete())
                    {
                        m.countDown = 0;
                        m.getObjs()[0].done();
                        m.getObjs()[0].done();
                        m.getObjs()[0].done();
                        m.getObjs()[0].done();
                        m.getObjs()[0].done();
                    }
                }
                // getIntentions()[0] is read without a count check, so person 0 needs at least one
                // intention while the phase is below 5. A first intention of 'wait forever' is
                // taken as the package having been picked up.
                if (m.phase < 5 && m.missionPeople[0].getIntentions()[0] == "wait forever") //if they've made it all the way to the other building
                {
                    MissionControl.failMessage(m, "The package has been picked up", field);
                    m.phase = 5;
                    m.timer = 0;
                    return;
                }
                //if eyebearer's off dict or not branded by player
                if (m.phase < 5 && MissionControl.eyeBearer != null && (MissionControl.eyeBearer.byPlayer == false || MissionControl.eyeBearer.branded == false) && MissionControl.eyeBearer.getName() != m.missionPeople[0].getName())
                {
                    // Fails if an eye bearer exists that is either not branded or not branded by
                    // the player, unless it has the same name as person 0; names, not references,
                    // are compared.
                    MissionControl.failMessage(m, "The package has been lost", field);
                    m.phase = 5;
                    m.timer = 0;
                    return;
                }

                // After more than 5000 ms, fail runs and phase 6 ends the block's handling.
                if (m.phase == 5)
                {
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 5000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 6;
                        return;
                    }
                }
            }
            // Phase 0 kills everyone else on the player's tile and plays the briefing. Phase 1
            // waits for person 0 to stand on tile (4,4) holding alcohol and one of five weapons,
            // then sends her home. Phase 2 waits until her stated intention matches, then brands
            // her to attack people 1 and 2 with the first item in her inventory. Objectives 0 and
            // 1 send the survivor home or away, and a branded completion or a wrong death fails
            // into phase 4.
            if (m.myIndex == 18) //Cult Classic
            {
                row1 = new List<string>();
                row2 = new List<string>();

                if (m.phase == 0 && MissionControl.curCinema.done)
                {
                    // findClosestTile picks the tile nearest the player character; everyone on it
                    // who is not a mission person is killed with die before the dialogue is built.
                    Tile masterTile = field.findClosestTile(new Vector2(field.character.getPosition().X, field.character.getPosition().Y));
                    foreach (Person cp in masterTile.getPop())
                    {
                        if (!m.missionPeople.Contains(cp))
                        {
                            cp.die("wHands", true, null);
                        }
                    }

                    // Phase 0 has no return, so the phase-1 checks below also run in this call,
                    // though the new cinematic is not done yet.
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    field.startPlayingCinema(false);
                    MissionControl.curCinema.addLine("Yeah, I'm sure.", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("Good. I hope you're still up for a little game.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("How about you let me pick this one.", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("What've you got in mind?", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("There's this couple I used to watch sometimes. They lived not too far from the asylum.", "Lydia", "lydia",0);
                    MissionControl.curCinema.addLine("You see, Linda here knows exactly what her husband is up to right now.", "Lydia", "lydia",0);
                    MissionControl.curCinema.addLine("And more importantly, what woman he's with.", "Lydia", "lydia",1);
                    MissionControl.curCinema.addLine("But, God, is she pathetic. Hasn't said a word or done a thing since she found out.", "Lydia", "lydia",0);
                    MissionControl.curCinema.addLine("As if crying is going to make him pay.", "Lydia", "lydia",0);
                    MissionControl.curCinema.addLine("But I think I'm going to change that.", "Lydia", "lydia");
                    MissionControl.curCinema.addLine("Well...that does sound like fun, but you're making this too easy.", "Darius", "cellphone");
                    MissionControl.curCinema.addLine("Wouldn't it be a bit more satisfying if you got her to kill him without branding it onto her?", "Darius", "cellphone",1);
                    MissionControl.curCinema.addLine("And how would I do that? She's disgustingly passive.", "Lydia", "lydia",1);
                    MissionControl.curCinema.addLine("Simple, she just needs a push.  All you have to do is get her the right supplies.", "Darius", "cellphone",0);
                    MissionControl.curCinema.addLine("I guarantee, if she comes home this afternoon, bottle in one hand, weapon in the other, you'll see results.", "Darius", "cellphone",0);
                    MissionControl.curCinema.addLine("And if the two of them happen to be walking by...", "Lydia", "lydia", 2);
                    MissionControl.curCinema.addLine("Exactly. Just takes a little persuasion. Have fun.", "Darius", "cellphone");
                    m.phase = 1;
                }
                // Clears cinematic mode and assigns once; clearing the flag it tests keeps it from
                // repeating.
                if (m.phase == 1 && MissionControl.curCinema.done && field.playingCinematic)
                {
                    field.playingCinematic = false;
                    MissionControl.assignMission(m,m.announce, field);
                }
                // Re-tested on every phase-1 call: person 0 must be on tile (4,4) and carry
                // 'Alcohol' before the weapon test below is reached.
                if (m.phase == 1 && m.missionPeople[0].getTileInfo().Number == field.findTile(4, 4).getInfo().Number && m.missionPeople[0].inventory.Contains("Alcohol"))
                {
                    // Any one of five inventory items counts as a weapon here.
                    if (m.missionPeople[0].inventory.Contains("Bat") || m.missionPeople[0].inventory.Contains("Knife") || m.missionPeople[0].inventory.Contains("Pistol") || m.missionPeople[0].inventory.Contains("Broom") || m.missionPeople[0].inventory.Contains("Stapler"))
                    {
                        row1 = new List<string>();
                        row2 = new List<string>();
                        row2.Add("goto Home#0");
                        row2.Add("custom @I'm drinking at home@#5");
                        row1.Add("goto Home");
                        row1.Add("enter");
                        row1.Add("remove Alcohol");
                        row1.Add("remove Groceries");
                        row1.Add("wait #3000");
                        row1.Add("wait forever");
                        m.missionPeople[0].brand(row1, row2, false);

                        // myColor is set back to baseColor right after the brand.
                        m.missionPeople[0].myColor = m.missionPeople[0].baseColor; 
                        m.phase = 2;
                    }
                }
                // Phase 3 begins only once her generated intention string equals the text between
                // the @ marks of her row2 entry, so it waits until that routine is what she
                // states.
                if (m.phase == 2 && m.missionPeople[0].generateIntentionString() == "I'm drinking at home")
                {
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("kill target#0");
                    row1.Add("target 0#1");
                    row1.Add("wait forTarget");
                    // inventory[0] is read once, here, and concatenated into the step. With an
                    // inventory of Knife then Alcohol the step becomes 'kill target wKnife'. Her
                    // inventory must not be empty at this point.
                    row1.Add("kill target w" + m.missionPeople[0].inventory[0]);
                    row1.Add("wait #4000");
                    row1.Add("detarget");
                    row1.Add("target 0#2");
                    row1.Add("wait forTarget");
                    row1.Add("kill target w" + m.missionPeople[0].inventory[0]);
                    row1.Add("wait #4000");
                    row1.Add("detarget");
                    // The routine targets 0#1, kills, waits 4000 ms and detargets, does the same
                    // for 0#2, and ends with 'kill self wHands'.
                    row1.Add("kill self wHands");
                    m.missionPeople[0].brand(row1, row2, false);
                    m.phase = 3;
                }
                // Once objective 0 is complete, a surviving person 2 is sent home, latched by
                // recorded.
                if (m.phase == 3 && m.getObjs()[0].isComplete() && m.missionPeople[2].alive && m.getObjs()[0].recorded == false)
                {
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("goto Home#0");
                    row1.Add("goto Home");
                    row1.Add("enter");
                    m.missionPeople[2].brand(row1, row2, false);
                    m.getObjs()[0].recorded = true;
                }
                // Once objective 1 is complete, a surviving person 1 runs to tile (1,1) and
                // enters, latched the same way.
                if (m.phase == 3 && m.getObjs()[1].isComplete() && m.missionPeople[1].alive && m.getObjs()[1].recorded == false)
                {
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("custom @I'm running away@#0");
                    row1.Add("goto CustomT," + field.findTile(1, 1).getInfo().Number);
                    row1.Add("enter");
                    m.missionPeople[1].brand(row1, row2, false);
                    m.getObjs()[1].recorded = true;
                }

                // Either objective completing while person 0 is still branded by the player fails.
                if (m.phase < 4 && (m.getObjs()[0].isComplete() || m.getObjs()[1].isComplete()) && m.missionPeople[0].branded && m.missionPeople[0].byPlayer)
                {
                    MissionControl.failMessage(m, "The couple's death did not meet the mission conditions", field);
                    m.phase = 4;
                    m.timer = 0;
                    return;
                }

                //if target still alive but not identified
                if (m.phase < 4 && (!m.getObjs()[0].isComplete() || !m.getObjs()[1].isComplete()) && !m.missionPeople[0].alive)
                {
                    // Person 0 dying before both objectives are complete fails.
                    MissionControl.failMessage(m, "Linda Sates is dead", field);
                    m.phase = 4;
                    m.timer = 0;
                    return;
                }
                // Objective 0 must be complete before person 1 dies, and objective 1 before person
                // 2 dies.
                if (m.phase < 4 && !m.getObjs()[0].isComplete() && !m.missionPeople[1].alive)
                {
                    MissionControl.failMessage(m, "Nicholas's death did not meet the mission conditions", field);
                    m.phase = 4;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 4 && !m.getObjs()[1].isComplete() && !m.missionPeople[2].alive)
                {
                    MissionControl.failMessage(m, "Melinda's death did not meet the mission conditions", field);
                    m.phase = 4;
                    m.timer = 0;
                    return;
                }

                //restart
                if (m.phase == 4)
                {
                    // This block's delay is the shortest in the method, 3000 ms.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 3000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 5;
                        return;
                    }
                }

            }
            // People 2 to 4 own objectives 2 to 4 and lose colour, arrow and target status as
            // those complete. When all three are complete, people 0 and 1 become targets and are
            // placed on tiles (5,10) and (4,10) with people 11 and 12, objective 5 is done, and
            // phase 1 waits before a short dialogue. A death of an unfinished informant, or of
            // both 0 and 1, fails into phase 3.
            if (m.myIndex == 20) //Twins
            {
                // Any cinematic that finishes while cinematic mode is on clears the mode, but the
                // mission is assigned only in phase 0.
                if (field.playingCinematic && MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                    if (m.phase == 0)
                        MissionControl.assignMission(m, m.announce, field);
                }
                // While a cinematic plays with a follow entry, the player character is moved 20 up
                // and left of tile (3,5) if checkPosition rejects its spot.
                if (field.playingCinematic && MissionControl.curCinema.followPeek() != -1)
                {
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        field.character.setPosition(new Vector2(field.findTile(3, 5).getPosition().X - 20, field.findTile(3, 5).getPosition().Y - 20));
                    }
                }

                //if an informant is killed
                if (m.missionPeople[2].baseColor == 4 && m.getObjs()[2].isComplete())
                {
                    // The three checks are identical except for the index; each needs its person's
                    // baseColor to be 4 and the matching objective complete.
                    m.missionPeople[2].setBaseColor(0);
                    m.missionPeople[2].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[2]);
                }
                if (m.missionPeople[3].baseColor == 4 && m.getObjs()[3].isComplete())
                {
                    m.missionPeople[3].setBaseColor(0);
                    m.missionPeople[3].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[3]);
                }
                if (m.missionPeople[4].baseColor == 4 && m.getObjs()[4].isComplete())
                {
                    m.missionPeople[4].setBaseColor(0);
                    m.missionPeople[4].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[4]);
                }

                //if a twin is killed
                if (m.getObjs()[2].isComplete() && m.getObjs()[3].isComplete() && m.getObjs()[4].isComplete() && m.getObjs()[3].recorded == false)
                {
                    // Waits for objectives 2, 3 and 4 together but is latched by objective 3's
                    // recorded flag alone.
                    m.missionPeople[0].setBaseColor(2);
                    m.missionPeople[1].setBaseColor(2);
                    m.missionPeople[0].drawOffscreenArrow = true;
                    m.missionPeople[1].drawOffscreenArrow = true;
                    MissionControl.addMissionTargets(m.missionPeople[0]);
                    MissionControl.addMissionTargets(m.missionPeople[1]);
                    // Each of people 0 and 1 is placed on its tile together with one companion,
                    // person 11 or 12.
                    field.findTile(5, 10).addFreshPerson(m.missionPeople[0]);
                    field.findTile(5, 10).addFreshPerson(m.missionPeople[11]);
                    field.findTile(4, 10).addFreshPerson(m.missionPeople[1]);
                    field.findTile(4, 10).addFreshPerson(m.missionPeople[12]);
                    m.getObjs()[3].recorded = true;
                    m.getObjs()[0].hidden = false; //this is the only time the finding of the twins doesn't directly answer a question, so it should stay 
                    m.getObjs()[5].done();
                    List<string> alert = new List<string>();
                    alert.Add("New Information!");
                    alert.Add("Location of the twins");
                    field.newAlert(alert);
                    // The new cinematic gets no lines here; they are added in phase 1 once the
                    // wait is over.
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    m.phase = 1;
                    // The timer starts at 200 so the phase-1 wait, which runs until 4200, lasts
                    // 4000 ms.
                    m.timer = 200;
                }
                // Completing objective 1 forces objective 0 done if it is not already.
                if (m.getObjs()[1].isComplete() && m.getObjs()[0].isComplete() == false)
                {
                    m.getObjs()[0].done();
                }
                if (m.phase==1)
                {
                    // Integer Milliseconds is used, so at 16.67 ms frames the 4000 ms wait takes
                    // 250 frames rather than 240.
                    if (m.timer < 4200)
                        m.timer = m.timer + gameTime.ElapsedGameTime.Milliseconds;
                    else
                    {
                        // The lines go into the cinematic created when the twins were revealed,
                        // and phase 2 keeps this from running again.
                        field.startPlayingCinema(false);
                        MissionControl.curCinema.addLine("This does sound like fun, but God -- \"barely ever parted\" that is just too perfect.", "Lydia", "lydia");
                        MissionControl.curCinema.addLine("I think I'll leave just one alive. Darius'll never have to know, and I've got to get my fun somehow.", "Lydia", "lydia", 0);
                        m.phase = 2;
                    }
                }
                //if target still alive but not identified
                if (m.phase < 3 && m.getObjs()[2].isComplete() == false && m.missionPeople[2].alive == false)
                {
                    // Each informant death before its objective completes fails into phase 3, as
                    // long as no failure has started.
                    MissionControl.failMessage(m, "One of the informants is dead", field);
                    m.phase = 3;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 3 && m.getObjs()[3].isComplete() == false && m.missionPeople[3].alive == false)
                {
                    MissionControl.failMessage(m, "One of the informants is dead", field);
                    m.phase = 3;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 3 && m.getObjs()[4].isComplete() == false && m.missionPeople[4].alive == false)
                {
                    MissionControl.failMessage(m, "One of the informants is dead", field);
                    m.phase = 3;
                    m.timer = 0;
                    return;
                }
                // Only the death of both people 0 and 1 fails; losing one of them is allowed.
                if (m.phase < 3 && m.missionPeople[0].alive == false && m.missionPeople[1].alive == false)
                {
                    MissionControl.failMessage(m, "Both Sean and Matt Alexander are dead", field);
                    m.phase = 3;
                    m.timer = 0;
                    return;
                }

                //restart
                if (m.phase == 3)
                {
                    // After more than 5000 ms, fail runs and phase 4 leaves the block idle.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 5000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 4;
                        return;
                    }
                }
            }
            // Objectives 1 and 2, on people 0 and 1, each trigger one of two calls, depending on
            // whether the other is already complete. A player-branded body on tile (9,11) then
            // completes objective 3 and draws people 4 to 7 there. Objectives 4 to 7 send people 8
            // and 9 after people 2 and 3, objectives 8 to 10 send 2 and 3 to tile (11,6), and once
            // both are indoors kill objectives are added. Failures go to phase 2.
            if (m.myIndex == 22) //Data Seek
            {
                // Here cinematic mode is cleared whenever the current cinematic is done, in every
                // phase.
                if (MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                }
                if (field.playingCinematic && MissionControl.curCinema.followPeek() != -1)
                {
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        field.character.setPosition(new Vector2(field.findTile(3, 2).getPosition().X - 50, field.findTile(3, 2).getPosition().Y - 50));
                    }
                }
                // Phase 0 moves to 1 and assigns the mission as soon as the current cinematic is
                // done.
                if (MissionControl.curCinema.done && m.phase == 0)
                {
                    m.phase = 1;
                    MissionControl.assignMission(m,m.announce, field);
                }
                // Clears person 0's colour, arrow and target status once objective 1 is complete;
                // person 1 is handled the same way with objective 2.
                if (m.missionPeople[0].baseColor == 4 && m.getObjs()[1].isComplete())
                {
                    m.missionPeople[0].setBaseColor(0);
                    m.missionPeople[0].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[0]);
                }
                if (m.missionPeople[1].baseColor == 4 && m.getObjs()[2].isComplete())
                {
                    m.missionPeople[1].setBaseColor(0);
                    m.missionPeople[1].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[1]);
                }
                // Handled once, latched by recorded. Whichever of objectives 1 and 2 completes
                // second sees the other complete and plays the authorization call; the first one
                // plays the shorter call and reveals people 2 and 3.
                if (m.getObjs()[1].isComplete() && m.getObjs()[1].recorded == false)
                {
                    m.getObjs()[1].recorded = true;
                    if (m.getObjs()[2].isComplete())
                    {
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        field.startPlayingCinema(true);
                        MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone", 2);
                        MissionControl.curCinema.addLine("Ok, it looks like we just have to send out a simple authorization code to the two of them and they'll go recover the formula.", "Lydia", "lydia", 2);
                        MissionControl.curCinema.addLine("There's only one problem: protocol requires that they call company headquarters for a second code unless it's an emergency situation.", "Lydia", "lydia", 3);
                        MissionControl.curCinema.addLine("Well, then we just have to make one. If they aren't able to reach the number they'll assume something has gone wrong and try to move the device to another location.", "Darius", "cellphone", 4);
                        MissionControl.curCinema.addLine("I'll need to get a virus into the cell network covering this area, and I think you can help with that. Make some sort of disturbance and clear the people out of the station.", "Darius", "cellphone", 4);
                        MissionControl.curCinema.addLine("I can handle that, but don't expect anyone to come back in.", "Lydia", "lydia", 4);
                        // Objective 3 is unhidden and tile (9,11) gets a red ring, the tile whose
                        // bodies the disturbance check below scans.
                        m.getObjs()[3].hidden = false;
                        field.findTile(9, 11).enableRing(Color.Red);
                        List<string> alert = new List<string>();
                        alert.Add("New Information!");
                        alert.Add("Authorization codes");
                        field.newAlert(alert);
                    }
                    else
                    {
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        field.startPlayingCinema(true);
                        MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone", 2);
                        MissionControl.curCinema.addLine("I've found out who has access to the safe, but I still need a way to get them to open it on their own.", "Lydia", "lydia", 2);
                        MissionControl.curCinema.addLine("Good. Keep looking.", "Darius", "cellphone", 3);
                        // People 2 and 3 get colour 3 and arrows, to be shown on the field.
                        m.missionPeople[2].setBaseColor(3);
                        m.missionPeople[3].setBaseColor(3);
                        m.missionPeople[2].drawOffscreenArrow = true;
                        m.missionPeople[3].drawOffscreenArrow = true;
                        List<string> alert = new List<string>();
                        alert.Add("New Information!");
                        alert.Add("Location of the keys");
                        field.newAlert(alert);
                    }
                }
                if (m.getObjs()[2].isComplete() && m.getObjs()[2].recorded == false)
                {
                    m.getObjs()[2].recorded = true;
                    if (m.getObjs()[1].isComplete())
                    {
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        field.startPlayingCinema(true);
                        MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone", 3);
                        MissionControl.curCinema.addLine("Ok, it looks like we just have to send out a simple authorization code to the two of them and they'll go recover the formula.", "Darius", "cellphone", 3);
                        MissionControl.curCinema.addLine("There's only one problem: protocol requires that they call company headquarters for a second code unless it's an emergency situation.", "Darius", "cellphone", 2);
                        MissionControl.curCinema.addLine("So we just have to make one. If they aren't able to reach the number they'll assume something has gone wrong and try to move the device to another location.", "Darius", "cellphone", 4);
                        MissionControl.curCinema.addLine("I'll need to get a virus into the cell network covering this area, and I think you can help with that. Make some sort of disturbance and clear the people out of the station.", "Darius", "cellphone", 4);
                        MissionControl.curCinema.addLine("I can handle that, but don't expect anyone to come back in.", "Lydia", "lydia", 4);
                        field.findTile(9, 11).enableRing(Color.Red);
                        m.getObjs()[3].hidden = false;
                        List<string> alert = new List<string>();
                        alert.Add("New Information!");
                        alert.Add("Authorization codes");
                        field.newAlert(alert);
                    }
                    else
                    {
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        field.startPlayingCinema(true);
                        MissionControl.curCinema.addLine("Calling Darius...", "Cell Phone", "cellphone", 3);
                        MissionControl.curCinema.addLine("I've found out who has access to the safe, but I still need a way to get them to open it on their own.", "Lydia", "lydia", 3);
                        MissionControl.curCinema.addLine("Good. Keep looking.", "Darius", "cellphone", 2);
                        m.missionPeople[2].setBaseColor(3);
                        m.missionPeople[3].setBaseColor(3);
                        m.missionPeople[2].drawOffscreenArrow = true;
                        m.missionPeople[3].drawOffscreenArrow = true;
                        List<string> alert = new List<string>();
                        alert.Add("New Information!");
                        alert.Add("Location of the keys");
                        field.newAlert(alert);
                    }
                }
                // While objective 3 is open and objectives 1 and 2 are done, any dead
                // player-branded person on tile (9,11) completes objective 3. People 4 to 7 are
                // then branded to go to that body and wait forever, and become targets. The else
                // covers every other case, including the time before objectives 1 and 2 are done.
                if (!m.getObjs()[3].isComplete() && m.getObjs()[2].isComplete() && m.getObjs()[1].isComplete())
                {
                    foreach (Person victim in field.findTile(9, 11).getPop())
                    {
                        if (victim.alive == false && victim.branded == true && victim.byPlayer == true) //if p is dead
                        {
                            m.getObjs()[3].done();
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("custom @I'm checking out the disturbance@#0");
                            row1.Add("goto Outside");
                            // The destination is the body's tile and then its exact position,
                            // formatted with Menu.USA for a culture-independent decimal point.
                            row1.Add("goto CustomT," + victim.getTileInfo().Number);
                            row1.Add("goto Custom," + victim.getPosition().X.ToString(Menu.USA) + "," + victim.getPosition().Y.ToString(Menu.USA) + ",0");
                            row1.Add("wait forever");

                            for (int j = 4; j < 8; j++)
                            {
                                m.missionPeople[j].brand(row1, row2, false);
                                MissionControl.addMissionTargets(m.missionPeople[j]);
                            }
                        }
                    }
                }
                else
                {
                    // Unless objective 3's recorded flag is set, the death of any of people 4 to 7
                    // sends all four home to wait forever, and the flag then latches it. Because
                    // this sits in the else, it can also happen before objective 3 completes.
                    if (m.getObjs()[3].recorded == false)
                    {
                        if (m.missionPeople[4].alive == false || m.missionPeople[5].alive == false || m.missionPeople[6].alive == false || m.missionPeople[7].alive == false)
                        {
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("custom @I'm running home@#0");
                            row1.Add("goto Home");
                            row1.Add("enter");
                            row1.Add("wait forever");
                            for (int j = 4; j < 8; j++)
                            {
                                m.missionPeople[j].brand(row1, row2, false);
                            }
                            m.getObjs()[3].recorded = true;
                        }
                    }
                }

                // When objectives 4 to 7 are all complete, people 8 and 9 are branded once each,
                // latched by objective 4's recorded flag. They wait 45000 and 30000 ms, then go to
                // where person 2 or 3 stands now, target them and remove 'ReachedItem'. People 2
                // and 3 are rebranded to wait forever in the same step.
                if (m.getObjs()[4].isComplete() && m.getObjs()[5].isComplete() && m.getObjs()[6].isComplete() && m.getObjs()[7].isComplete() && m.getObjs()[4].recorded == false)
                {
                    m.getObjs()[4].recorded = true;
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("custom @I'm going to warn Michael Turnsley@#0");
                    // The positions of people 2 and 3 are read when this runs, not when the wait
                    // ends.
                    row1.Add("wait #45000");
                    row1.Add("goto Outside");
                    row1.Add("goto CustomT," + m.missionPeople[2].getTileInfo().Number);
                    row1.Add("goto Custom," + m.missionPeople[2].getPosition().X.ToString(Menu.USA) + "," + m.missionPeople[2].getPosition().Y.ToString(Menu.USA));
                    row1.Add("target 0#2");
                    row1.Add("wait forTarget");
                    row1.Add("remove ReachedItem");
                    row1.Add("wait forever");
                    m.missionPeople[8].brand(row1, row2, false);
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("custom @I'm going to warn Jessica Brown@#0");
                    row1.Add("wait #30000");
                    row1.Add("goto Outside");
                    row1.Add("goto CustomT," + m.missionPeople[3].getTileInfo().Number);
                    row1.Add("goto Custom," + m.missionPeople[3].getPosition().X.ToString(Menu.USA) + "," + m.missionPeople[3].getPosition().Y.ToString(Menu.USA));
                    row1.Add("target 0#3");
                    row1.Add("wait forTarget");
                    row1.Add("remove ReachedItem");
                    row1.Add("wait forever");
                    m.missionPeople[9].brand(row1, row2, false);
                    row1 = new List<string>();
                    row2 = new List<string>();
                    // Both people 2 and 3 are given the same row1 and row2 instances.
                    row2.Add("wait#0");
                    row1.Add("wait forever");
                    m.missionPeople[2].brand(row1, row2, false);
                    m.missionPeople[3].brand(row1, row2, false);
                    MissionControl.addMissionTargets(m.missionPeople[8]);
                    MissionControl.addMissionTargets(m.missionPeople[9]);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    field.startPlayingCinema(false);
                    Sound.Play("phonering");
                    MissionControl.curCinema.addLine("Call from Darius...", "Cell Phone", "cellphone", 2);
                    MissionControl.curCinema.addLine("Ok, I've blocked the phones, but I'm picking up something unusual on Talon's network.", "Darius", "cellphone", 2);
                    MissionControl.curCinema.addLine("I think they're sending people to cancel the authorization in person. Call me once you've taken care of them.", "Darius", "cellphone", 3);
                }
                // The 'call' objective is appended only while the list has exactly 10 entries, so
                // it is added once and becomes index 10, which the next check reads.
                if (m.getObjs()[8].recorded == false && m.getObjs()[8].isComplete() && m.getObjs()[9].isComplete() && m.getObjs().Count == 10)
                {
                    m.addObjective("call", 1, "Call Darius");
                }
                // Short-circuiting means getObjs()[10] is read only after objectives 8 and 9 are
                // complete, and the check above has appended it by then. Objective 8's recorded
                // flag latches this.
                if (m.getObjs()[8].recorded == false && m.getObjs()[8].isComplete() && m.getObjs()[9].isComplete() && m.getObjs()[10].isComplete())
                {
                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("custom @I'm going to pick up the device@#0");
                    // Each of people 2 and 3 goes to tile (11,6)'s entrance, waits for the other,
                    // then enters and stays inside; both routines share this structure with the
                    // target indices swapped.
                    row1.Add("goto CustomT," + field.findTile(11, 6).getInfo().Number);
                    row1.Add("goto Entrance");
                    row1.Add("target 0#3");
                    row1.Add("wait forTarget");
                    row1.Add("goto CustomT," + field.findTile(11, 6).getInfo().Number);
                    row1.Add("enter");
                    row1.Add("goto Inside");
                    row1.Add("wait forever");
                    m.missionPeople[2].brand(row1, row2, false);

                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("custom @I'm going to pick up the device@#0");
                    row1.Add("goto CustomT," + field.findTile(11, 6).getInfo().Number);
                    row1.Add("goto Entrance");
                    row1.Add("target 0#2");
                    row1.Add("wait forTarget");
                    row1.Add("goto CustomT," + field.findTile(11, 6).getInfo().Number);
                    row1.Add("enter");
                    row1.Add("goto Inside");
                    row1.Add("wait forever");
                    m.missionPeople[3].brand(row1, row2, false);
                    m.getObjs()[8].recorded = true;
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    field.startPlayingCinema(false);
                    Sound.Play("phonering");
                    MissionControl.curCinema.addLine("Call from Darius...", "Cell Phone", "cellphone", 2);
                    MissionControl.curCinema.addLine("Excellent, I've sent the codes. Now we just have to wait...", "Darius", "cellphone", 2);
                }
                // Once people 2 and 3 are both indoors and objective 0 is open, two kill
                // objectives are appended, objective 0 is marked done, and both are sent home as
                // targets. Objective 0 being done stops this from repeating.
                if (m.missionPeople[3].indoors && m.missionPeople[2].indoors && m.getObjs()[0].isComplete() == false)
                {
                    m.addObjective("kill MP2 wAnything wAnyone", 1, "Kill Michael Turnsley");
                    m.addObjective("kill MP3 wAnything wAnyone", 1, "Kill Jessica Brown");
                    m.getObjs()[0].done();
                    MissionControl.addMissionTargets(m.missionPeople[2]);
                    MissionControl.addMissionTargets(m.missionPeople[3]);

                    row1 = new List<string>();
                    row2 = new List<string>();
                    row2.Add("goto Home#0");
                    row1.Add("goto Outside");
                    row1.Add("goto Home");
                    row1.Add("wait forever");
                    m.missionPeople[3].brand(row1, row2, false);
                    m.missionPeople[2].brand(row1, row2, false);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    field.startPlayingCinema(false);
                    Sound.Play("phonering");
                    MissionControl.curCinema.addLine("Call from Darius...", "Cell Phone", "cellphone", 3);
                    MissionControl.curCinema.addLine("It looks like they got into the safe ok. I think you know what comes next.", "Darius", "cellphone", 3);
                    MissionControl.curCinema.addLine("My pleasure.", "Lydia", "lydia");
                }
                //if target still alive but not identified
                if (m.phase < 2 && m.missionPeople[2].alive == false && m.getObjs()[0].isComplete() == false)
                {
                    // Before phase 2, the death of person 2 or 3 while objective 0 is open fails.
                    MissionControl.failMessage(m, "Michael Turnsley is dead", field);
                    m.phase = 2;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 2 && m.missionPeople[3].alive == false && m.getObjs()[0].isComplete() == false)
                {
                    MissionControl.failMessage(m, "Jessica Brown is dead", field);
                    m.phase = 2;
                    m.timer = 0;
                    return;
                }

                // People 8 and 9 are expected to hold 'ReachedItem'; their routines remove it once
                // they reach their target, so either one getting there fails the mission.
                if (m.phase < 2 && (m.missionPeople[8].inventory.Contains("ReachedItem") == false || m.missionPeople[9].inventory.Contains("ReachedItem") == false))
                {
                    MissionControl.failMessage(m, "The autorization has been canceled", field);
                    m.phase = 2;
                    m.timer = 0;
                    return;
                }

                // Each of people 0 and 1 must not die before their objective, 1 or 2, is complete.
                if (m.phase < 2 && m.missionPeople[0].alive == false && m.getObjs()[1].isComplete() == false)
                {
                    MissionControl.failMessage(m, "Joseph Hull is dead", field);
                    m.phase = 2;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 2 && m.missionPeople[1].alive == false && m.getObjs()[2].isComplete() == false)
                {
                    MissionControl.failMessage(m, "Mark Nelson is dead", field);
                    m.phase = 2;
                    m.timer = 0;
                    return;
                }

                //restart
                if (m.phase == 2)
                {
                    // After more than 5000 ms, fail runs and phase 3 leaves the block idle.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 5000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 3;
                        return;
                    }
                }
            }
            // Only assigns the mission and clears cinematic mode once the opening cinematic ends
            // in phase 0.
            if (m.myIndex == 24) //Unlimited Power
            {
                if (MissionControl.curCinema.done && m.phase == 0)
                {
                    field.playingCinematic = false;
                    MissionControl.assignMission(m, m.announce, field);
                    m.phase = 1;
                }
            }
            // Once the phase-0 cinematic ends, field.playMovie is set to 2. From phase 1 on,
            // objective 0 is marked done on every call.
            if (m.myIndex == 25) //Marline Album
            {
                if (m.phase == 1)
                {
                    m.getObjs()[0].done();
                }
                if (MissionControl.curCinema.done && m.phase == 0)
                {
                    field.playingCinematic = false;
                    field.playMovie = 2;
                    m.phase = 1;
                }
            }
            // Objectives 0 to 2 belong to informants 0 to 2. All three complete moves to phase 2,
            // which adds a watchpost objective, zones, rings and survey tiles and places many
            // extra people. Phase 2 waits for a player-branded body on tile (3,3), then for people
            // 3 to 7 to settle, before chasing person 8 in phase 3. Phase 4 runs three
            // interrogations with escorts 29 to 31, phase 5 a kill, and phases 6 to 8 a
            // camera-followed transfer; failures go to phase 9.
            if (m.myIndex == 26) //Janitor Task Force
            {
                // The three checks are identical except for the index; each fires while its person
                // still has baseColor 4 and its objective is complete.
                if (m.getObjs()[0].isComplete() && m.missionPeople[0].baseColor == 4)
                {
                    m.missionPeople[0].setBaseColor(0);
                    m.missionPeople[0].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[0]);
                }
                if (m.getObjs()[1].isComplete() && m.missionPeople[1].baseColor == 4)
                {
                    m.missionPeople[1].setBaseColor(0);
                    m.missionPeople[1].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[1]);
                }
                if (m.getObjs()[2].isComplete() && m.missionPeople[2].baseColor == 4)
                {
                    m.missionPeople[2].setBaseColor(0);
                    m.missionPeople[2].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[2]);
                }
                // While a cinematic with a follow entry plays, a rejected player position is moved
                // 50 up and left of a tile that depends on the phase: (10,6) in phase 0, (4,7) in
                // phase 2, (9,2) in phase 4. Other phases leave it unchanged.
                if (MissionControl.curCinema.done == false && MissionControl.curCinema.followPeek() != -1)
                {
                    if (field.character.checkPosition(field.character.getPosition()) == false)
                    {
                        if (m.phase == 0)
                            field.character.setPosition(new Vector2(field.findTile(10, 6).getPosition().X - 50, field.findTile(10, 6).getPosition().Y - 50));
                        if (m.phase == 2)
                            field.character.setPosition(new Vector2(field.findTile(4, 7).getPosition().X - 50, field.findTile(4, 7).getPosition().Y - 50));
                        if (m.phase == 4)
                            field.character.setPosition(new Vector2(field.findTile(9, 2).getPosition().X - 50, field.findTile(9, 2).getPosition().Y - 50));
                    }
                }
                // Latched by objective 0's recorded flag. The 'custom' objective is appended so
                // that getObjs() holds five entries afterwards, the count the phase-2 check below
                // requires.
                if (m.getObjs()[0].isComplete() && m.getObjs()[1].isComplete() && m.getObjs()[2].isComplete() && m.getObjs()[0].recorded == false)
                {
                    m.addObjective("custom", 1, "Cause a disturbance at the watchpost");
                    for (int i = 3; i < 8; i++)
                    {
                        m.missionPeople[i].setBaseColor(2);
                        m.missionPeople[i].drawOffscreenArrow = true;
                    }
                    // People 13 to 18, and 38 to 40 below, have alive set to false directly rather
                    // than through die.
                    for (int i = 13; i < 19; i++)
                    {
                        m.missionPeople[i].alive = false;
                    }
                    for (int i = 38; i < 41; i++)
                    {
                        m.missionPeople[i].alive = false;
                    }
                    m.getObjs()[0].recorded = true;
                    // Two prohibited zones start 10 units up and left of their tiles' positions:
                    // one 660 by 1320 at tile (4,7), one 660 by 660 at tile (2,2).
                    field.addProhibZone(new Rectangle((int)field.findTile(4, 7).getPosition().X - 10, (int)field.findTile(4, 7).getPosition().Y - 10, 660, 1320));
                    field.addProhibZone(new Rectangle((int)field.findTile(2, 2).getPosition().X - 10, (int)field.findTile(2, 2).getPosition().Y - 10, 660, 660));
                    field.findTile(3, 3).enableRing(Color.Red);
                    field.findTile(5, 8).enableRing(Color.Red);
                    m.phase = 2;
                    // People 19 and 20 are placed on tiles (2,2) and (4,2); people 21 to 28 are
                    // placed on the grid tile their own tile info names.
                    field.findTile(2, 2).addFreshPerson(m.missionPeople[19]);
                    field.findTile(4, 2).addFreshPerson(m.missionPeople[20]);
                    for (int i = 21; i < 29; i++)
                    {
                        // field.grid is indexed by the tile number taken from the person's own
                        // tile info.
                        field.grid[m.missionPeople[i].getTileInfo().Number].addFreshPerson(m.missionPeople[i]);
                    }

                    // j ends as the highest index from 0 to 2 whose first key intention starts
                    // with 'custom', who is alive and whose baseColor differs from myColor; it
                    // defaults to 0 and is what the first two lines follow.
                    int j = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        if (m.missionPeople[i].getKeyIntentions()[0].Split(' ')[0] == "custom" && m.missionPeople[i].alive && m.missionPeople[i].baseColor != m.missionPeople[i].myColor)
                        {
                            j = i;
                        }
                    }

                    List<Person> listP = new List<Person>();
                    listP.Add(m.missionPeople[19]);
                    listP.Add(m.missionPeople[20]);
                    // Tile (4,3)'s number is mapped to a new copy of the list holding people 19
                    // and 20.
                    MissionControl.surveyTiles.Add(field.findTile(4, 3).getInfo().Number, new List<Person>(listP));

                    field.findTile(4, 3).enableRing(Color.Yellow);

                    field.startPlayingCinema(false);
                    Sound.Play("phonering");
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Call from Stephanie...", "Cell Phone", "cellphone", j);
                    MissionControl.curCinema.addLine("Did you find him?", "Stephanie", "cellphone", j);
                    MissionControl.curCinema.addLine("He's being held at a company office not far from here.", "Lydia", "lydia", 21);
                    MissionControl.curCinema.addLine("Excellent. But looks like that building is swarming with guards. We'll need to pull some of them away.", "Stephanie", "cellphone", 21);
                    MissionControl.curCinema.addLine("There's a Talon surveillance post somewhere near here. Cause enough of a disturbance there and I'll be able to sneak in and find Carl.", "Stephanie", "cellphone",4);
                    MissionControl.curCinema.addLine("I think I can handle that.", "Lydia", "lydia");
                }
                // Runs whenever a cinematic ends in cinematic mode. It always clears the ring on
                // tile (5,8) and assigns the mission if not assigned, then follows up by phase.
                if (MissionControl.curCinema.done && field.playingCinematic)
                {
                    field.playingCinematic = false;
                    field.findTile(5, 8).disableRing();
                    if(m.assigned == false)
                        MissionControl.assignMission(m, true, field);  //missions are supposed to be enabled by cinematics
                    // In phase 2, removeProhibZone(0) is called three times; in phase 5 person 12
                    // becomes a target; in phase 8 playMovie is set to 3.
                    if (m.phase == 2)
                    {
                        field.removeProhibZone(0);
                        field.removeProhibZone(0);
                        field.removeProhibZone(0);
                    }
                    if (m.phase == 5)
                    {
                        MissionControl.addMissionTargets(m.missionPeople[12]);
                    }
                    if (m.phase == 8)
                    {
                        field.playMovie = 3;
                    }
                }
                // Count == 5 limits this to before the 'Clear out' objective is appended; once
                // appended, Count is 6 and this check stops.
                if (m.phase == 2 && m.getObjs().Count == 5)
                {
                    foreach (Person victim in field.findTile(3, 3).getPop())
                    {
                        if (victim.alive == false && victim.branded == true && victim.byPlayer == true) //if p is dead
                        {
                            m.addObjective("custom", 1, "Clear out the watchpost");
                            m.getObjs()[4].done();
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("custom @I'm running home@#0");
                            row1.Add("goto Outside");
                            row1.Add("goto Home");
                            row1.Add("goto Inside");
                            row1.Add("wait forever");

                            for (int j = 3; j < 8; j++)
                            {
                                m.missionPeople[j].brand(row1, row2, false);
                                MissionControl.addMissionTargets(m.missionPeople[j]);
                            }
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("custom @I'm going to investigate@#0");
                            row1.Add("goto CustomT," + field.findTile(3, 3).getInfo().Number);
                            row1.Add("enter");
                            row1.Add("goto Inside");
                            row1.Add("wait forever");
                            // People 19 to 24 are sent to tile (3,3) to enter and wait inside, and
                            // people 3 to 7 are sent home as targets.
                            for (int j = 19; j < 25; j++)
                            {
                                m.missionPeople[j].brand(row1, row2, false);
                            }
                            // break leaves the scan after the first qualifying body, so the brands
                            // happen once.
                            break;
                        }
                    }
                }
                if (m.phase == 2 && m.getObjs().Count == 6 && m.getObjs()[5].isComplete()==false)
                {
                    // allIn stays true only if each of people 3 to 7 is dead, or indoors on a tile
                    // other than (3,3). followIndex becomes the last of those who is visible in
                    // camera and still in its tile's population, or stays -1.
                    bool allIn = true;
                    int followIndex=-1;
                    for (int i = 3; i < 8; i++)
                    {
                        if (m.missionPeople[i].alive && (!m.missionPeople[i].indoors || m.missionPeople[i].getTileInfo().Number == field.findTile(3, 3).getInfo().Number))
                            allIn = false;
                        else {
                            if (m.missionPeople[i].visibleInCamera && field.grid[m.missionPeople[i].getTileInfo().Number].getPop().Contains(m.missionPeople[i])) {
                                followIndex = i;
                            }
                        }
                    }
                    // Targets are removed only if still listed. The new interrogation objective is
                    // appended and objective 5 is marked done, which stops this check, since it
                    // needs objective 5 incomplete.
                    if (allIn)
                    {
                        for (int j = 3; j < 8; j++)
                        {
                            if (MissionControl.missionTargetsList.Contains(m.missionPeople[j]))
                                MissionControl.removeMissionTarget(m.missionPeople[j]);
                        }
                        field.startPlayingCinema(false);
                        Sound.Play("phonering");
                        MissionControl.curCinema = new Cinematic(m.myIndex);
                        MissionControl.curCinema.addLine("Call from Stephanie....", "Cell Phone", "cellphone", followIndex);
                        MissionControl.curCinema.addLine("Bad news. He was moved out of here yesterday.", "Stephanie", "cellphone");
                        MissionControl.curCinema.addLine("Talon's head of security for this building is named Alexander Cusian, he would know where they transferred Carl, can you find him?", "Stephanie", "cellphone");
                        MissionControl.curCinema.addLine("Yeah I can feel him. And oh, how cute. Looks like little Alex is running away...", "Lydia", "lydia", 8);
                        MissionControl.curCinema.addLine("Well, I think someone needs to have a chat with him before he makes it wherever he's going.", "Stephanie", "cellphone", 8);
                        field.findTile(9, 8).enableRing(Color.Red);
                        // Only the zone at index 1 is removed here; phase 3's completion removes
                        // index 0.
                        field.removeProhibZone(1);
                        m.addObjective("interrogate MP8 wAnyone", 1, "Interrogate Alexander Cusian before he reaches his home");
                        m.getObjs()[5].done();
                        m.phase = 3;
                        m.missionPeople[8].drawOffscreenArrow = true;
                        // Person 8 runs at 0.02 while the call plays; the check below raises it to
                        // 0.04 on every phase-3 call once the call is done.
                        m.missionPeople[8].setSpeed(0.02f);
                        row1 = new List<string>();
                        row2 = new List<string>();
                        row2.Add("custom @I'm running home@#0");
                        row1.Add("goto Outside");
                        row1.Add("goto Home");
                        row1.Add("enter");
                        row1.Add("goto Inside");
                        row1.Add("wait forever");
                        m.missionPeople[8].brand(row1, row2, false);
                        MissionControl.addMissionTargets(m.missionPeople[8]);
                    }
                }
                // Repeated on each phase-3 call after the call ends; setting the same speed again
                // has no further effect.
                if (m.phase == 3 && MissionControl.curCinema.done)
                    m.missionPeople[8].setSpeed(0.04f);
                // Runs once, on the first call that sees the interrogation objective complete, and
                // moves the phase to 4.
                if (m.phase == 3 && m.getObjs()[6].isComplete() && m.getObjs()[6].recorded == false)
                {
                    field.startPlayingCinema(true);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Calling Stephanie...", "Cell Phone", "cellphone", 8);
                    MissionControl.curCinema.addLine("Well, he told me where they took Philip, can we go kill him now?", "Lydia", "lydia", 34);
                    MissionControl.curCinema.addLine("Excellent. Let's not rush in blind this time, see what you can find out before we move in.", "Stephanie", "cellphone", 9);
                    m.missionPeople[8].baseColor = 0;
                    m.missionPeople[8].drawOffscreenArrow = false;
                    MissionControl.removeMissionTarget(m.missionPeople[8]);
                    m.getObjs()[6].recorded = true;
                    field.removeProhibZone(0); //this is the search prohib zone
                    // A new zone of 1980 by 660 starts 10 units up and left of tile (9,2).
                    field.addProhibZone(new Rectangle((int)field.findTile(9, 2).getPosition().X - 10, (int)field.findTile(9, 2).getPosition().Y - 10, 1980, 660));

                    field.findTile(10, 6).enableRing(Color.Red);
                    field.findTile(9, 8).disableRing();
                    // People 9 to 11 and escorts 29 to 31 go on tile (10,6); people 35 to 37 go on
                    // tiles (10,5), (9,4) and (11,8).
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[9]);
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[10]);
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[11]);
                    MissionControl.addMissionTargets(m.missionPeople[9]);
                    MissionControl.addMissionTargets(m.missionPeople[10]);
                    MissionControl.addMissionTargets(m.missionPeople[11]);

                    field.findTile(10, 6).addFreshPerson(m.missionPeople[29]);
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[30]);
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[31]);

                    field.findTile(10, 5).addFreshPerson(m.missionPeople[35]);
                    field.findTile(9, 4).addFreshPerson(m.missionPeople[36]);
                    field.findTile(11, 8).addFreshPerson(m.missionPeople[37]);

                        // Two survey tiles are registered, each with its own copy of the list:
                        // (10,4) with people 29, 31, 35 and 36, and (10,8) with people 30, 32 and
                        // 37.
                        List<Person> listP = new List<Person>();
                        listP.Add(m.missionPeople[29]);
                        listP.Add(m.missionPeople[31]);
                        listP.Add(m.missionPeople[35]);
                        listP.Add(m.missionPeople[36]);
                        MissionControl.surveyTiles.Add(field.findTile(10, 4).getInfo().Number, new List<Person>(listP));
                        field.findTile(10, 4).enableRing(Color.Yellow);
                        listP = new List<Person>();
                        listP.Add(m.missionPeople[30]);
                        listP.Add(m.missionPeople[32]);
                        listP.Add(m.missionPeople[37]);
                        MissionControl.surveyTiles.Add(field.findTile(10, 8).getInfo().Number, new List<Person>(listP));
                        field.findTile(10, 8).enableRing(Color.Yellow);


                    // People 25 to 28 are marked dead directly.
                    for (int i = 25; i < 29; i++)
                    {
                        m.missionPeople[i].alive = false;
                    }
                    // Three interrogation objectives are appended at indices 7, 8 and 9, matching
                    // the 7 + i reads in phase 4.
                    m.addObjective("interrogate MP9 wAnyone", 1, "Interrogate Marilyn Quarter");
                    m.addObjective("interrogate MP10 wAnyone", 1, "Interrogate Timothy Warner");
                    m.addObjective("interrogate MP11 wAnyone", 1, "Interrogate Zackary Angler");
                    m.phase = 4;
                }

                // For each i from 0 to 2, while informant 9 + i has baseColor 4: when the
                // informant is indoors and escort 29 + i stands on its entrance line, a
                // not-indoors escort is marked indoors and made to wait. Otherwise, an indoors
                // escort is marked out and rebranded to follow informant 9 + i and shoot. The
                // escort's own indoors flag keeps each brand from repeating every call.
                if (m.phase == 4)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (m.missionPeople[9+i].baseColor == 4)
                        {
                            if (m.missionPeople[9 + i].indoors && m.missionPeople[29 + i].onEntranceLine(m.missionPeople[29 + i].getPosition()))
                            {
                                if (m.missionPeople[29 + i].indoors == false)
                                {
                                    m.missionPeople[29 + i].indoors = true;
                                    row2 = new List<string>();
                                    row1 = new List<string>();
                                    row2.Add("goto Home#0");
                                    row1.Add("wait forever");
                                    m.missionPeople[29 + i].brand(row1, row2, false);
                                }
                            }
                            else
                            {
                                // This branch runs when the informant is outdoors or the escort is
                                // off the entrance line.
                                if (m.missionPeople[29 + i].indoors)
                                {
                                    m.missionPeople[29 + i].indoors = false;
                                    row1 = new List<string>();
                                    row2 = new List<string>();
                                    row2.Add("kill branded#0");
                                    row1.Add("target 0#" + (9+i).ToString());
                                    row1.Add("wait followbranded");
                                    row1.Add("kill target wPistol");
                                    m.missionPeople[29 + i].brand(row1, row2, false);
                                }
                            }
                        }
                    }
                }
                // When objective 7 + i completes while informant 9 + i still has colour 4, the
                // informant is cleared, unflagged indoors, has its loop stopped and is removed as
                // a target. Escort 29 + i gets a new looping routine.
                if (m.phase == 4)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (m.getObjs()[7 + i].isComplete() && m.missionPeople[9+i].baseColor == 4)
                        {
                            m.missionPeople[9 + i].setBaseColor(0);
                            m.missionPeople[9 + i].drawOffscreenArrow = false;
                            m.missionPeople[9 + i].indoors = false;
                            m.missionPeople[29 + i].indoors = false;
                            m.missionPeople[9 + i].stopLoop();
                            MissionControl.removeMissionTarget(m.missionPeople[9 + i]);
                            row1 = new List<string>();
                            row2 = new List<string>();
                            row2.Add("kill branded#0");
                            // The patrol step is built from tile (10,6)'s number twice, with the
                            // coordinates 0,0 and 195,195.
                            row1.Add("patrol branded " + field.findTile(10, 6).getInfo().Number + ",0,0," + field.findTile(10, 6).getInfo().Number + ",195,195,0");
                            row1.Add("kill target wPistol");
                            m.missionPeople[29 + i].brand(row1, row2, false);
                            m.missionPeople[29 + i].startLoop();
                        }
                    }
                }

                // Latched by objective 9's recorded flag. It appends the kill objective at index
                // 10, places person 12, and starts phase 5 with the timer at zero.
                if (m.phase == 4 && m.getObjs()[7].isComplete() && m.getObjs()[8].isComplete() && m.getObjs()[9].isComplete() && m.getObjs()[9].recorded == false)
                {
                    // followIndex defaults to 9 and ends as the last of people 9 to 11 who is
                    // alive and whose first key intention starts with 'custom'.
                    int followIndex = 9;
                    for (int i = 9; i < 12; i++)
                    {
                        if (m.missionPeople[i].getKeyIntentions()[0].Split(' ')[0] == "custom" && m.missionPeople[i].alive)
                        {
                            followIndex = i;
                        }
                    }
                    field.startPlayingCinema(true);
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Calling Stephanie...", "Cell Phone", "cellphone", followIndex);
                    MissionControl.curCinema.addLine("Ok, word is he's getting transferred again, probably soon.", "Lydia", "lydia", followIndex);
                    MissionControl.curCinema.addLine("Perfect. According to the guard schedules a woman named Tiffany Diton is going to be on break in a moment. She's also scheduled to help transfer Carl.", "Stephanie", "cellphone", 12);
                    MissionControl.curCinema.addLine("If you can get her out of the way I'll try to take her place during the transfer. The rest should be easy.", "Stephanie", "cellphone", 12);
                    m.getObjs()[9].recorded = true;
                    m.addObjective("kill MP12 wAnything wAnyone", 1, "Kill Tiffany Diton");
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[12]);
                    m.phase = 5;
                    m.timer = 0;
                }
                // Integer Milliseconds is used. The phase-6 call below needs objective 10 complete
                // and more than 5000 ms since phase 5 began, so a quick kill still waits out the
                // delay.
                if (m.phase == 5)
                    m.timer = m.timer + gameTime.ElapsedGameTime.Milliseconds;
                // The phase is set to 6 before the lines are queued; people 32, 33 and 34 are
                // placed on tile (10,6) after them.
                if (m.phase == 5 && m.getObjs()[10].isComplete() && m.timer > 5000)
                {
                    m.phase = 6;
                    field.startPlayingCinema(false);
                    Sound.Play("phonering");
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Call from Stephanie...", "Cell Phone", "cellphone");
                    MissionControl.curCinema.addLine("Ok, I'm in. We're transferring him now, so I'd say it's cake from here.", "Stephanie", "cellphone", 34);
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[32]); //add a henchman
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[33]);
                    field.findTile(10, 6).addFreshPerson(m.missionPeople[34]); //add stephanie
                }

                // Every phase-6 call aims the camera at person 34, sets cinematic mode and camera
                // state 0, holding the view until person 33 dies. People 32 and 34 then share a
                // routine: wait 4000 ms, enter, go inside and wait forever; person 34's speed
                // becomes 0.042 and the phase moves to 7.
                if (m.phase == 6)
                {
                    field.setCameraTarget(m.missionPeople[34]);
                    field.playingCinematic = true;
                    field.setCameraState(0);
                    if (m.missionPeople[33].alive == false)
                    {
                        row1 = new List<string>();
                        row2 = new List<string>();
                        row2.Add("goto Home#0");
                        row1.Add("wait #4000");
                        row1.Add("enter");
                        row1.Add("goto Inside");
                        row1.Add("wait forever");
                        m.missionPeople[32].brand(row1, row2, false);
                        m.missionPeople[34].brand(row1, row2, false);                    
                        m.missionPeople[34].setSpeed(0.042f);
                        m.phase = 7;
                    }
                }

                // Once both people 34 and 32 are indoors, the final call is queued and phase 8
                // waits for it; the cinematic-end handler above then sets playMovie to 3.
                if (m.phase == 7 && m.missionPeople[34].indoors && m.missionPeople[32].indoors)
                {
                    field.startPlayingCinema(false);
                    Sound.Play("phonering");
                    MissionControl.curCinema = new Cinematic(m.myIndex);
                    MissionControl.curCinema.addLine("Call from Stephanie...", "Cell Phone", "cellphone");
                    MissionControl.curCinema.addLine("I've got him. We're in the...well you can \"see\" us, can't you... I'll see you soon.", "Stephanie", "cellphone", 34);
                    m.phase = 8;
                }

                // Any of informants 0 to 2 dying before their objective completes fails, in any
                // phase below 9.
                if (m.phase < 9 && m.missionPeople[0].alive == false && m.getObjs()[0].isComplete() == false)
                {
                    MissionControl.failMessage(m, "One of the informants is dead.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 9 && m.missionPeople[1].alive == false && m.getObjs()[1].isComplete() == false)
                {
                    MissionControl.failMessage(m, "One of the informants is dead.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 9 && m.missionPeople[2].alive == false && m.getObjs()[2].isComplete() == false)
                {
                    MissionControl.failMessage(m, "One of the informants is dead.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }

                // In phase 3, person 8 getting indoors on tile (9,8) counts as an escape.
                if (m.phase == 3 && m.missionPeople[8].indoors && m.missionPeople[8].getTileInfo().Number == field.findTile(9, 8).getInfo().Number)
                {
                    MissionControl.failMessage(m, "Alexander Cusian has escaped.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }
                // From phase 3, person 8 dying before objective 6 is complete fails.
                if (m.phase < 9 && m.phase >= 3 && m.getObjs()[6].isComplete() == false && m.missionPeople[8].alive == false)
                {
                    MissionControl.failMessage(m, "Alexander Cusian is dead.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }

                // From phase 4, any of people 9 to 11 dying before their objective, 7 to 9, is
                // complete fails.
                if (m.phase < 9 && m.phase >= 4 && ((m.missionPeople[9].alive == false && m.getObjs()[7].isComplete() == false) || (m.missionPeople[10].alive == false && m.getObjs()[8].isComplete() == false) || (m.missionPeople[11].alive == false && m.getObjs()[9].isComplete() == false)))
                {
                    MissionControl.failMessage(m, "One of the informants is dead.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }
                // From phase 5, person 12 being indoors anywhere counts as an escape.
                if (m.phase < 9 && m.phase >= 5 && m.missionPeople[12].indoors)
                {
                    MissionControl.failMessage(m, "Tiffany Diton has escaped.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }

                // From phase 6, the deaths of people 32 and 34 each fail the mission.
                if (m.phase < 9 && m.phase >= 6 && m.missionPeople[32].alive == false)
                {
                    MissionControl.failMessage(m, "Philip Carl is dead.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }
                if (m.phase < 9 && m.phase >= 6 && m.missionPeople[34].alive == false)
                {
                    MissionControl.failMessage(m, "Stephanie is dead.", field);
                    m.phase = 9;
                    m.timer = 0;
                    return;
                }
                

                //restart
                if (m.phase == 9)
                {
                    // After more than 5000 ms, fail runs and phase 10 leaves the block idle.
                    m.timer = m.timer + (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (m.timer > 5000)
                    {
                        MissionControl.fail(m, field);
                        m.phase = 10;
                        return;
                    }
                }
            }
            // Assigns the mission whenever a cinematic ends, clears colour and arrow from people 3
            // to 6 as objectives 3 to 6 complete, and in phase 1 places people 3, 4 and 5 on tiles
            // (11,9), (7,6) and (4,10) once person 0's drawPermaBox is set, moving to phase 2.
            if (m.myIndex == 28) //Shoot Photographers
            {
                if (field.playingCinematic && MissionControl.curCinema.done)
                {
                    field.playingCinematic = false;
                    // There is no assigned check here, so assignMission runs each time a cinematic
                    // ends while cinematic mode is on.
                    MissionControl.assignMission(m, true, field);
                }
                // The four checks differ only in the index; each needs its objective complete and
                // its person's baseColor still at 4.
                if (m.getObjs()[3].isComplete() && m.missionPeople[3].baseColor == 4)
                {
                    m.missionPeople[3].setBaseColor(0);
                    m.missionPeople[3].drawOffscreenArrow = false;
                }
                if (m.getObjs()[4].isComplete() && m.missionPeople[4].baseColor == 4)
                {
                    m.missionPeople[4].setBaseColor(0);
                    m.missionPeople[4].drawOffscreenArrow = false;
                }
                if (m.getObjs()[5].isComplete() && m.missionPeople[5].baseColor == 4)
                {
                    m.missionPeople[5].setBaseColor(0);
                    m.missionPeople[5].drawOffscreenArrow = false;
                }
                if (m.getObjs()[6].isComplete() && m.missionPeople[6].baseColor == 4)
                {
                    m.missionPeople[6].setBaseColor(0);
                    m.missionPeople[6].drawOffscreenArrow = false;
                }
                if (m.phase == 1 && m.missionPeople[0].drawPermaBox) //if he's been branded
                {
                    // Each person is placed once, since the phase moves from 1 to 2 in the same
                    // step.
                    field.findTile(11,9).addFreshPerson(m.missionPeople[3]);
                    field.findTile(7,6).addFreshPerson(m.missionPeople[4]);
                    field.findTile(4,10).addFreshPerson(m.missionPeople[5]);
                    m.phase = 2;
                }
            }
        }
    }    
}
