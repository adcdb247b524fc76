/*
 * Shows the game's step-by-step tutorial and tip boxes on screen, driven by the current mission's
 * index and by live game state. Each frame, Update checks a long chain of conditions. It creates
 * MsgBox prompts through addTutorial, and queues wait, collapse and hide steps on them once the
 * player has done what a prompt asks. The static dictionary tuts holds every live box by key, and
 * whether a key is present also works as a state signal: a later step often waits until an earlier
 * box has left the dictionary. Boolean flags and the small counters brandMenuIndex and m2Index
 * record progress so that each prompt appears once, until ResetAll clears everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Hypno
{
    /// <summary>
    /// Holds only static state, so there is one tutorial sequence for the whole game and it lasts
    /// across missions until ResetAll is called.
    /// </summary>
    public static class Tutorials
    {
        /// <summary>
        /// Live tutorial boxes by key. Update rebuilds a box by first removing its key, because
        /// Dictionary.Add throws on a duplicate key. A key drops out of this dictionary once its
        /// box reports it is no longer visible.
        /// </summary>
        public static Dictionary<string, MsgBox> tuts = new Dictionary<string, MsgBox>();
        /// <summary>
        /// Character position when the first-mission movement prompt appears; (0,0) stands for not
        /// yet recorded, so the movement prompt is only built while this is still zero.
        /// </summary>
        private static Vector2 startPosition = new Vector2(0,0);
        /// <summary>
        /// Progress flags for the first mission's movement, stop and brand lessons; each becomes
        /// true once and is cleared only by ResetAll.
        /// </summary>
        private static bool hasMoved = false;
        private static bool hasStopped = false;
        private static bool hasBranded = false;
        private static bool hasDoneBranding = false;
        /// <summary>
        /// Once-only flags for the later prompts and tips; each gates a block in Update so the
        /// block's box is created a single time.
        /// </summary>
        private static bool shownObj = false;
        private static bool shownM2Intro = false;
        private static bool shownM2Tip = false;
        private static bool shownM3Intro = false;
        private static bool shownSurvey = false;
        private static bool shownSurveyControls = false;
        /// <summary>
        /// Camera position recorded when the survey controls appear, so moving the view by more
        /// than 200 from it counts as having used the right stick.
        /// </summary>
        private static Vector2 startCamera = new Vector2(0, 0);
        private static bool shownCellphone = false;
        private static bool shownM4Tip = false;
        private static bool shownM8Tip = false;
        private static bool shownM14Tip = false;
        private static bool shownM20Tip = false;
        private static bool shownM22Tip = false;
        private static bool shownM28Tip = false;
        private static bool shownM28Tip2 = false;
        private static bool shownM28Tip3 = false;
        /// <summary>
        /// Which branding-menu hint is on screen: -1 for the red reminder to stop and brand
        /// someone, 0 for the add-intention hints, 1 to 4 for the later steps; each hint block
        /// compares against it so a box is rebuilt only when the hint changes, not every frame.
        /// </summary>
        private static int brandMenuIndex = 0;
        /// <summary>
        /// Step of the second mission's bar or liquor-store walkthrough: 0 waiting at the store, 1
        /// after the rip prompt, 2 after the brand prompt.
        /// </summary>
        private static int m2Index = 0;
        /// <summary>
        /// Milliseconds counted while timerOn is set; several missions use it to delay their intro
        /// or tip and reset it to 0 afterwards.
        /// </summary>
        private static int timer = 0;
        /// <summary>
        /// Lets timer advance; the frame that turns it on adds nothing, because the increment runs
        /// at the top of Update before the blocks that set it.
        /// </summary>
        private static bool timerOn = false;

        /// <summary>
        /// Runs once per frame: advances the timer, checks each tutorial condition in order, then
        /// updates every box and drops the ones that are no longer visible. Blocks are plain ifs,
        /// so one frame can both create a box and have a later block act on the state it just set.
        /// </summary>
        public static void Update(GameTime gameTime, DrawingField field, Mission m)
        {
            // Adds this frame's elapsed milliseconds only while a delay is being measured; nothing
            // else clears timer, so each block that starts a delay resets it itself.
            if (timerOn)
            {
                timer += gameTime.ElapsedGameTime.Milliseconds;
            }

            //TUTORIAL STUFF GETS HANDLED HERE
            if (m.myIndex == 0 && !tuts.ContainsKey("movement") && !field.playingCinematic && startPosition.X == 0f && startPosition.Y == 0)
            {
                // Records the start point and shows the movement box with its stick icon at an
                // absolute position, once no cinematic is playing and no start point is stored
                // yet.
                startPosition = field.character.getPosition();
                // Duration -1 queues no auto dismissal, so the box stays until the player moves.
                addTutorial("movement", new Vector2(Game1.screenWidth / 4 - 100, Game1.screenHeight/4), 100, -1, true);
                tuts["movement"].addLine("Movement:", 46f, true);
                tuts["movement"].addLine("Left Stick", 20f, true);
                // The icon box is placed two pixels from the text box and drawn without a border
                // so it reads as part of the same prompt.
                addTutorial("stick", new Vector2(Game1.screenWidth / 4 - 102, Game1.screenHeight / 4), 33, -1, true);
                tuts["stick"].showBorder = false;
                // Lines beginning with "#@" are passed as they stand; here the line holds the
                // left-stick icon rather than visible words.
                tuts["stick"].addLine("#@leftstick", 33f, false);
            }
            // Moving more than 50 units from the recorded start completes the lesson.
            if (m.myIndex == 0 && !hasMoved && startPosition.X != 0 && startPosition.Y != 0 && DrawingField.calcDistance(field.character.getPosition(),startPosition) > 50)
            {
                // Turning the box green and queuing wait 2000, collapse and hide shows success for
                // two seconds before the box goes away; hasMoved stops this block from queuing the
                // steps again.
                tuts["movement"].addAnimation("wait 2000");
                tuts["movement"].addAnimation("collapse 2.5");
                tuts["movement"].addAnimation("hide");
                tuts["movement"].boxColor = Color.Green;
                tuts["stick"].addAnimation("wait 2000");
                tuts["stick"].addAnimation("collapse 2.5");
                tuts["stick"].addAnimation("hide");
                hasMoved = true;
            }

            // Once the movement box has left tuts, the 10-second objective box appears a single
            // time, along with a box that has no dismissal queued here.
            if (m.myIndex == 0 && hasMoved && !tuts.ContainsKey("movement") && !shownObj && !hasStopped && !tuts.ContainsKey("obj"))
            {
                // Positive duration: addTutorial itself queues wait 10000, collapse and hide, so
                // this box dismisses itself.
                addTutorial("obj", new Vector2(0, -75), 170, 10000, false);
                tuts["obj"].boxColor = Color.Green;
                tuts["obj"].addLine("", 5f, true);
                tuts["obj"].addLine("Tutorial:", 15f, true);
                tuts["obj"].addLine("Lydia's feeling a little bored.", 15f, true);
                tuts["obj"].addLine("Lets see what we can do about that.", 15f, true);
                tuts["obj"].addLine("By ripping her neighbor's intention", 15f, true);
                tuts["obj"].addLine("to kill herself, Lydia can now brand", 15f, true);
                tuts["obj"].addLine("that desire onto anyone she sees.", 30f, true);
                shownObj = true;

                addTutorial("back", new Vector2(40, 120), 200, -1, false);
                tuts["back"].addLine("Press back to review Game Overview", 20f, false);
            }

            // The stop lesson waits until the objective box is gone, so the two never overlap; the
            // check on "stop" keeps it from being created twice.
            if (m.myIndex == 0 && hasMoved && !tuts.ContainsKey("movement") && !hasStopped && !tuts.ContainsKey("obj") && !tuts.ContainsKey("stop"))
            {
                addTutorial("stop", new Vector2(100, 0), 100, -1, false);
                tuts["stop"].addLine(" Stop Pedestrians:", 46f, true);
                tuts["stop"].addLine("Hold B", 20f, true);
                addTutorial("b", new Vector2(102, 0), 33, -1, false);
                tuts["b"].showBorder = false;
                tuts["b"].addLine("#@bbutton", 33f, false);
            }

            // A stopSquare width above 90 counts as the stop field being held; the box then shows
            // green, waits two seconds and closes.
            if (m.myIndex == 0 && tuts.ContainsKey("stop") && !hasStopped && hasMoved && field.character.stopSquare.W > 90)
            {
                tuts["stop"].addAnimation("wait 2000");
                tuts["stop"].addAnimation("collapse 2.5");
                tuts["stop"].addAnimation("hide");
                tuts["stop"].boxColor = Color.Green;
                tuts["b"].addAnimation("wait 2000");
                tuts["b"].addAnimation("collapse 2.5");
                tuts["b"].addAnimation("hide");
                hasStopped = true;
            }

            // The brand prompt starts only after the stop box has left tuts, because the stop
            // block checks for that key.
            if (m.myIndex == 0 && hasMoved && !tuts.ContainsKey("stop") && hasStopped && !hasBranded && !tuts.ContainsKey("brand"))
            {
                addTutorial("brand", new Vector2(0, 100), 100, -1, false);
                tuts["brand"].addLine(" Brand Intentions:", 46f, true);
                tuts["brand"].addLine("Approach and Press Y", 20f, true);
                addTutorial("y", new Vector2(0, 100), 33, -1, false);
                tuts["y"].showBorder = false;
                tuts["y"].addLine("#@ybutton", 33f, false);
            }

            // Opening the brand menu is enough; the prompt is hidden at once, with no wait or
            // collapse, so it does not cover the menu.
            if (m.myIndex == 0 && tuts.ContainsKey("brand") && !hasBranded && hasStopped && field.brand.Visible)
            {
                tuts["brand"].addAnimation("hide");
                tuts["brand"].boxColor = Color.Green;
                tuts["y"].addAnimation("hide");
                hasBranded = true;
            }

            // Creates the first branding hint if it is missing. This runs before the next block in
            // the same frame, so the tuts["allbrand"] lookups below always find a box.
            if (m.myIndex == 0 && hasBranded && !tuts.ContainsKey("allbrand") && !hasDoneBranding && !tuts.ContainsKey("brand"))
            {
                addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                tuts["allbrand"].addLine("", 5f, true);
                tuts["allbrand"].addLine("Tutorial:", 15f, true);
                tuts["allbrand"].addLine("Press A to add an intention.", 30f, true);
                tuts["allbrand"].boxColor = Color.Green;
                // The box starts green and has a color step queued to black. That gives a short
                // flash, and the animation queue is busy until the flash ends.
                tuts["allbrand"].addAnimation("color Black");
            }

            // Hint state machine for the brand menu. It runs only while the hint box has an empty
            // animation queue. Each rebuild queues an expand step, so after a change the machine
            // pauses until the new box has finished appearing.
            if (m.myIndex == 0 && hasBranded && !hasDoneBranding && !tuts.ContainsKey("brand") && tuts["allbrand"].animation.Count == 0)
            {
                // Menu closed, nothing branded yet and camera mode not 3: shows a red reminder to
                // stop someone and press Y. Index -1 keeps it from being rebuilt each frame.
                if (!field.brand.Visible && MissionControl.brandedList.Count == 0 && field.cameraMode != 3 && brandMenuIndex != -1)
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].boxColor = Color.Red;
                    tuts["allbrand"].addAnimation("color Black");
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine("Stop a pedestrian with B, then press Y to brand.", 30f, true);
                    brandMenuIndex = -1;
                }
                // Menu open at level 0 with one selectable: repeats the add-intention hint, for
                // example after returning from the red reminder.
                if (field.brand.Visible && field.brand.level == 0 && brandMenuIndex != 0 && field.brand.numSelectables[0] == 1)
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine("Press A to add an intention.", 30f, true);
                    brandMenuIndex = 0;
                }
                // More than one selectable at level 0 means an intention was added, so the hint
                // says up to four can be added or the brand finalized.
                if (brandMenuIndex != 0 && field.brand.numSelectables[0] > 1) //FIRST LEVEL PLUS
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].boxColor = Color.Green;
                    tuts["allbrand"].addAnimation("color Black");
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine("You can add up to four intentions, or press Y to finalize the brand.", 30f, true);
                    brandMenuIndex = 0;
                }
                // Level 1 with a single intention: asks for the kill choice. The later blocks
                // treat selected[1] == 2 as that choice.
                if (field.brand.numSelectables[0] == 1 && field.brand.level == 1 && brandMenuIndex != 1)
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].boxColor = Color.Green;
                    tuts["allbrand"].addAnimation("color Black");
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine(" Select an intention to brand. In this case, \"Kill\".", 30f, true);
                    brandMenuIndex = 1;
                }
                // Level 2 with selected[1] == 2: the correct intention was picked, so the hint
                // asks for the self target.
                if (field.brand.numSelectables[0] == 1 && field.brand.level == 2 && field.brand.selected[1] == 2 && brandMenuIndex != 2)
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].boxColor = Color.Green;
                    tuts["allbrand"].addAnimation("color Black");
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine("Select \"Self\".", 30f, true);
                    brandMenuIndex = 2;
                }
                // At level 2 or deeper with any other intention selected, a red hint asks the
                // player to go back. Index 3 stops it from rebuilding while the wrong pick stays.
                if (field.brand.numSelectables[0] == 1 && field.brand.level >= 2 && field.brand.selected[1] != 2 && brandMenuIndex != 3)
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].boxColor = Color.Red;
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine("Go back and select, \"Kill\".", 30f, true);
                    brandMenuIndex = 3;
                }
                // Level 3 with kill and target 0 chosen: the weapon hint. The prompts treat
                // selected[2] == 0 as the self target.
                if (field.brand.numSelectables[0] == 1 && field.brand.level == 3 && field.brand.selected[1] == 2 && field.brand.selected[2] == 0 && brandMenuIndex != 4)
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].boxColor = Color.Green;
                    tuts["allbrand"].addAnimation("color Black");
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine("Select a weapon.", 30f, true);
                    brandMenuIndex = 4;
                }
                // A target other than 0 under kill gets a red hint to go back. It uses index 4
                // like the weapon hint, so switching straight from the weapon hint to this case
                // does not rebuild the box.
                if (field.brand.numSelectables[0] == 1 && field.brand.level >= 3 && field.brand.selected[1] == 2 && field.brand.selected[2] != 0 && brandMenuIndex != 4)
                {
                    tuts.Remove("allbrand");
                    addTutorial("allbrand", new Vector2(0, 100), 100, -1, false);
                    tuts["allbrand"].boxColor = Color.Red;
                    tuts["allbrand"].addLine("Tutorial:", 15f, true);
                    tuts["allbrand"].addLine("Go back and select, \"Self\".", 30f, true);
                    brandMenuIndex = 4;
                }
            }

            // A non-empty branded list ends the branding lesson. The hint closes, the remove-stop
            // prompt appears, and hasDoneBranding stops the state machine above.
            if (m.myIndex == 0 && hasBranded && !hasDoneBranding && !tuts.ContainsKey("brand") && tuts["allbrand"].animation.Count == 0 
                && MissionControl.brandedList.Count > 0)
            {
                tuts["allbrand"].addAnimation("wait 1000");
                tuts["allbrand"].addAnimation("collapse 2.5");
                tuts["allbrand"].addAnimation("hide");
                tuts["allbrand"].boxColor = Color.Green;

                addTutorial("removestop", new Vector2(100, 0), 100, -1, false);
                tuts["removestop"].addLine(" Remove stop field:", 46f, true);
                tuts["removestop"].addLine("Press B or leave the field", 20f, true);
                addTutorial("b2", new Vector2(102, 0), 33, -1, false);
                tuts["b2"].showBorder = false;
                tuts["b2"].addLine("#@bbutton", 33f, false);

                hasDoneBranding = true;
            }

            // A stop field of width 0 completes the last lesson. The empty-queue check on
            // "removestop" keeps the dismissal from being queued every frame. After this, the box
            // leaves tuts and the block no longer matches.
            if (m.myIndex == 0 && hasDoneBranding && field.character.stopSquare.W == 0 && tuts.ContainsKey("removestop") && tuts.ContainsKey("b2")
                && tuts["removestop"].animation.Count == 0)
            {
                tuts["removestop"].addAnimation("wait 1000");
                tuts["removestop"].addAnimation("collapse 2.5");
                tuts["removestop"].addAnimation("hide");
                tuts["removestop"].boxColor = Color.Green;
                tuts["b2"].addAnimation("wait 1000");
                tuts["b2"].addAnimation("collapse 2.5");
                tuts["b2"].addAnimation("hide");
                tuts["b2"].boxColor = Color.Green;

                // Final praise box with a 6000 ms duration, so it closes itself.
                addTutorial("good", new Vector2(0, -75), 100, 6000, false);
                tuts["good"].boxColor = Color.Green;
                tuts["good"].addLine("", 5f, true);
                tuts["good"].addLine("Tutorial:", 15f, true);
                tuts["good"].addLine("Good! Having fun yet?", 30f, true);
            }

            // Starts counting from zero when the second mission begins, before its intro has been
            // shown.
            if (m.myIndex == 1 && !shownM2Intro && !timerOn)
            {
                timer = 0;
                timerOn = true;
            }
            // After 6 seconds the intro shows for 5 seconds. Stopping and resetting the timer
            // leaves it free for later missions.
            if (m.myIndex == 1 && !shownM2Intro && timer > 6000)
            {
                addTutorial("m2intro", new Vector2(0, -75), 140, 5000, false);
                tuts["m2intro"].addLine("", 5f, true);
                tuts["m2intro"].addLine("Tutorial:", 15f, true);
                tuts["m2intro"].addLine("Looks like Lydia wants to", 10f, true);
                tuts["m2intro"].addLine("mix things up a bit.", 30f, true);
                tuts["m2intro"].boxColor = Color.Green;

                shownM2Intro = true;
                timer = 0;
                timerOn = false;
            }
            // Once the intro box has gone and objective 0 still counts 2, a lasting walkthrough
            // box appears. Its wait 2000 keeps the next block idle for two seconds.
            if (m.myIndex == 1 && shownM2Intro && !tuts.ContainsKey("m2intro") && m.getObjs()[0].count == 2)
            {
                addTutorial("m2intro", new Vector2(0, -75), 190, -1, false);
                tuts["m2intro"].addLine("", 5f, true);
                tuts["m2intro"].addLine("Tutorial:", 15f, true);
                tuts["m2intro"].addLine("Wait outside a bar or liquor store,", 30f, true);
                tuts["m2intro"].addAnimation("wait 2000");
            }
            // Walkthrough steps. Each one replaces the box and queues a wait, and the next check
            // runs only when the queue is empty.
            if (m.myIndex == 1 && shownM2Intro && tuts.ContainsKey("m2intro") && tuts["m2intro"].animation.Count == 0)
            {
                bool notYetAtStore = true;
                // Compares the building of the tile nearest the character with the two strings.
                // The check also needs the box to be black and the walkthrough to still be at step
                // 0.
                if (tuts["m2intro"].boxColor == Color.Black && (field.findClosestTile(field.character.getPosition()).getInfo().Building == "liquor store" ||
                    field.findClosestTile(field.character.getPosition()).getInfo().Building == "bar") && m2Index == 0)
                    notYetAtStore = false;
                // Reaching the store moves to step 1. The block below can then advance to step 2
                // in the same frame if the character already holds a matching intention.
                if (!notYetAtStore)
                {
                    tuts.Remove("m2intro");
                    addTutorial("m2intro", new Vector2(0, -75), 190, -1, false);
                    tuts["m2intro"].boxColor = Color.Green;
                    tuts["m2intro"].addAnimation("color Black");
                    tuts["m2intro"].addLine("", 5f, true);
                    tuts["m2intro"].addLine("Tutorial:", 15f, true);
                    tuts["m2intro"].addLine("Stop a pedestrian heading in", 10f, true);
                    tuts["m2intro"].addLine("and press A to rip their intentions.", 10f, true);
                    tuts["m2intro"].addLine("This will add the intention to those", 10f, true);
                    tuts["m2intro"].addLine("available for branding.", 30f, true);
                    tuts["m2intro"].addAnimation("wait 2000");
                    m2Index = 1;
                }
                // Step 2 needs the ripped intention to be under the character's "Travel" node, as
                // either "The Bar" or "The Liquor Store".
                if (m2Index == 1 && (field.character.getRootIntentions().findNode("Travel").findNode("The Bar") != null 
                    || field.character.getRootIntentions().findNode("Travel").findNode("The Liquor Store") != null))
                {
                    tuts.Remove("m2intro");
                    addTutorial("m2intro", new Vector2(0, -75), 190, -1, false);
                    tuts["m2intro"].boxColor = Color.Green;
                    tuts["m2intro"].addAnimation("color Black");
                    tuts["m2intro"].addLine("", 5f, true);
                    tuts["m2intro"].addLine("Tutorial:", 15f, true);
                    tuts["m2intro"].addLine("Now brand one to travel there,", 10f, true);
                    tuts["m2intro"].addLine("buy something, and...", 10f, true);
                    tuts["m2intro"].addLine("well you know the rest.", 30f, true);
                    tuts["m2intro"].addAnimation("wait 2000");
                    m2Index = 2;
                }
            }

            // Objective 0 falling below 2 counts as the mission task done. The walkthrough closes
            // and a 5-second success box appears; the check on "m2done" makes sure it is added
            // once.
            if (m.myIndex == 1 && shownM2Intro && tuts.ContainsKey("m2intro") && !tuts.ContainsKey("m2done") && m.getObjs()[0].count < 2)
            {
                tuts["m2intro"].boxColor = Color.Green;
                tuts["m2intro"].addAnimation("wait 1000");
                tuts["m2intro"].addAnimation("collapse 2.5");
                tuts["m2intro"].addAnimation("hide");

                addTutorial("m2done", new Vector2(0, -75), 190, 5000, false);
                tuts["m2done"].addLine("", 5f, true);
                tuts["m2done"].addLine("Tutorial:", 15f, true);
                tuts["m2done"].addLine("Good! That was a little more...", 10f, true);
                tuts["m2done"].addLine("interesting.", 30f, true);
                tuts["m2done"].boxColor = Color.Green;
            }

            // The branding tip is shown once the success box has left tuts, so the two boxes
            // appear one after the other.
            if (m.myIndex == 1 && m.getObjs()[0].count < 2 && !shownM2Tip && !tuts.ContainsKey("m2done"))
            {
                addTutorial("m2tip", new Vector2(0, -75), 190, 5000, false);
                tuts["m2tip"].addLine("", 5f, true);
                tuts["m2tip"].addLine("Tip:", 15f, true);
                tuts["m2tip"].addLine("You can select more", 10f, true);
                tuts["m2tip"].addLine("than one intention to brand.", 10f, true);
                tuts["m2tip"].addLine("Your branded will perform them", 10f, true);
                tuts["m2tip"].addLine("in order.", 30f, true);
                tuts["m2tip"].boxColor = Color.Green;
                shownM2Tip = true;
            }

            // Keeps the timer running while the third mission's intro is pending. The timer is not
            // stopped after the intro, so it goes on to pace the survey prompts.
            if (m.myIndex == 2 && !shownM3Intro)
            {
                timerOn = true;
            }
            // After 4 seconds the intro appears. The reset makes the survey prompt wait 2 more
            // seconds.
            if (m.myIndex == 2 && !shownM3Intro && timer > 4000)
            {
                addTutorial("m3intro", new Vector2(0, -75), 140, 5000, false);
                tuts["m3intro"].addLine("", 5f, true);
                tuts["m3intro"].addLine("Tutorial:", 15f, true);
                tuts["m3intro"].addLine("You can find these weapons", 10f, true);
                tuts["m3intro"].addLine("at the sports store.", 10f, true);
                tuts["m3intro"].addLine("Use Survey to find one.", 30f, true);
                tuts["m3intro"].boxColor = Color.Green;

                shownM3Intro = true;
                timer = 0;
            }
            // After those 2 seconds the persistent survey prompt appears, and the timer restarts
            // so the control hints can be timed from this point.
            if (m.myIndex == 2 && shownM3Intro && !shownSurvey && timer > 2000)
            {
                addTutorial("survey", new Vector2(100, 0), 100, -1, false);
                tuts["survey"].addLine(" Survey Area:", 46f, true);
                tuts["survey"].addLine("Press Right Shoulder", 20f, true);
                addTutorial("rs", new Vector2(97, 0), 66, -1, false);
                tuts["rs"].showBorder = false;
                tuts["rs"].addLine("#@rightshoulder", 33f, false);

                shownSurvey = true;
                timer = 0;
            }

            // Camera mode 1 or 2 counts as survey mode. Each dismissal is guarded by an
            // empty-queue check, since this block runs every frame until the control hints appear.
            if (m.myIndex == 2 && shownSurvey && (field.cameraMode == 1 || field.cameraMode == 2) && !shownSurveyControls)
            {
                if (tuts.ContainsKey("survey") && tuts["survey"].animation.Count == 0)
                {
                    tuts["survey"].addAnimation("wait 1000");
                    tuts["survey"].addAnimation("collapse 2.5");
                    tuts["survey"].addAnimation("hide");
                    tuts["survey"].boxColor = Color.Green;
                }
                if (tuts.ContainsKey("rs") && tuts["rs"].animation.Count == 0)
                {
                    tuts["rs"].addAnimation("wait 1000");
                    tuts["rs"].addAnimation("collapse 2.5");
                    tuts["rs"].addAnimation("hide");
                }

                // The move and zoom hints wait until at least 2000 ms have passed since the survey
                // prompt appeared, so they follow after it closes.
                if (timer > 2000)
                {
                    addTutorial("movesurvey", new Vector2(100, 0), 100, -1, false);
                    tuts["movesurvey"].addLine(" Move Vision:", 46f, true);
                    tuts["movesurvey"].addLine("Right Stick", 20f, true);
                    addTutorial("rstick", new Vector2(102, 0), 33, -1, false);
                    tuts["rstick"].showBorder = false;
                    tuts["rstick"].addLine("#@rightstick", 33f, false);
                    addTutorial("zoomsurvey", new Vector2(-100, 0), 100, -1, false);
                    // The zoom box's first line uses a larger spacing value than the move box, to
                    // make room for the 50-pixel trigger icon beside it.
                    tuts["zoomsurvey"].addLine(" Zoom in/out:", 75f, true);
                    tuts["zoomsurvey"].addLine("L/R Triggers", 20f, true);
                    addTutorial("trigs", new Vector2(-102, 0), 50, -1, false);
                    tuts["trigs"].showBorder = false;
                    tuts["trigs"].addLine("#@triggers", 50f, false);

                    // Stores the camera now so the next block can measure how far the view moves.
                    startCamera = field.camera;
                    shownSurveyControls = true;
                }
            }
            // Moving the survey camera more than 200 from its stored position completes the move
            // hint.
            if (m.myIndex == 2 && shownSurveyControls && tuts.ContainsKey("movesurvey") && tuts["movesurvey"].animation.Count == 0
          && tuts.ContainsKey("rstick") && tuts["rstick"].animation.Count == 0 && DrawingField.calcDistance(field.camera, startCamera) > 200)
            {
                tuts["movesurvey"].addAnimation("wait 1000");
                tuts["movesurvey"].addAnimation("collapse 2.5");
                tuts["movesurvey"].addAnimation("hide");
                tuts["movesurvey"].boxColor = Color.Green;
                tuts["rstick"].addAnimation("wait 1000");
                tuts["rstick"].addAnimation("collapse 2.5");
                tuts["rstick"].addAnimation("hide");
            }
            // Zooming counts once the scale differs from 1 by more than 0.25, for example 0.7 or
            // 1.3, and only in camera mode 2. This is the last survey step, so the timer is
            // stopped here.
            if (m.myIndex == 2 && shownSurveyControls && tuts.ContainsKey("zoomsurvey") && tuts["zoomsurvey"].animation.Count == 0
          && tuts.ContainsKey("trigs") && tuts["trigs"].animation.Count == 0 && Math.Abs(field.scale - 1) > .25 && field.cameraMode == 2)
            {
                tuts["zoomsurvey"].addAnimation("wait 1000");
                tuts["zoomsurvey"].addAnimation("collapse 2.5");
                tuts["zoomsurvey"].addAnimation("hide");
                tuts["zoomsurvey"].boxColor = Color.Green;
                tuts["trigs"].addAnimation("wait 1000");
                tuts["trigs"].addAnimation("collapse 2.5");
                tuts["trigs"].addAnimation("hide");
                timer = 0;
                timerOn = false;
            }

            // The fourth mission starts the timer while the cellphone prompt is pending, and the
            // prompt appears after 4 seconds at an absolute position.
            if (m.myIndex == 3 && !shownCellphone)
            {
                timerOn = true;
            }
            if (m.myIndex == 3 && !shownCellphone && timer > 4000)
            {
                addTutorial("call", new Vector2(Game1.screenWidth / 4 - 100, Game1.screenHeight / 4), 100, -1, true);
                tuts["call"].addLine(" Cellphone:", 46f, true);
                tuts["call"].addLine("D-Pad Up", 20f, true);
                addTutorial("dpad", new Vector2(Game1.screenWidth / 4 - 100, Game1.screenHeight / 4), 33, -1, true);
                tuts["dpad"].showBorder = false;
                tuts["dpad"].addLine("#@dpad", 33f, false);

                shownCellphone = true;
            }

            // The phone becoming visible completes the cellphone lesson. The empty-queue check
            // keeps the dismissal from being queued more than once.
            if (m.myIndex == 3 && shownCellphone && tuts.ContainsKey("call") && tuts["call"].animation.Count == 0 && field.phone.Visible)
            {
                tuts["call"].addAnimation("wait 1000");
                tuts["call"].addAnimation("collapse 2.5");
                tuts["call"].addAnimation("hide");
                tuts["call"].boxColor = Color.Green;
                tuts["dpad"].addAnimation("wait 1000");
                tuts["dpad"].addAnimation("collapse 2.5");
                tuts["dpad"].addAnimation("hide");
            }

            // Shown once when the first key intention of mission person 0 starts with "kill". It
            // also stops and resets the timer that the cellphone step left running.
            if (m.myIndex == 4 && m.missionPeople[0].getKeyIntentions()[0].StartsWith("kill") && !shownM4Tip)
            {
                addTutorial("m4tip", new Vector2(0, -75), 190, 10000, false);
                tuts["m4tip"].addLine("", 5f, true);
                tuts["m4tip"].addLine("Tip:", 15f, true);
                tuts["m4tip"].addLine("If you brand someone to kill", 10f, true);
                tuts["m4tip"].addLine("another person, they will wait", 10f, true);
                tuts["m4tip"].addLine("for that person to come into sight.", 10f, true);
                tuts["m4tip"].addLine("Try moving them close to their target first.", 30f, true);
                tuts["m4tip"].boxColor = Color.Green;
                shownM4Tip = true;
                timer = 0;
                timerOn = false;
            }

            // Mission person 5 having myColor 0 starts a 3-second delay before the tip. The timer
            // only stops once the tip is shown.
            if (m.myIndex == 8 && m.missionPeople[5].myColor == 0 && !shownM8Tip)
            {
                timerOn = true;
                if (timer > 3000)
                {
                    addTutorial("m8tip", new Vector2(0, -75), 190, 10000, false);
                    tuts["m8tip"].addLine("", 5f, true);
                    tuts["m8tip"].addLine("Tip:", 15f, true);
                    tuts["m8tip"].addLine("Use \"Kill Any Mission Target\"", 10f, true);
                    tuts["m8tip"].addLine("if you don't know which of the", 10f, true);
                    tuts["m8tip"].addLine("targets you want a branded to kill.", 30f, true);
                    tuts["m8tip"].boxColor = Color.Green;

                    shownM8Tip = true;
                    timerOn = false;
                    timer = 0;
                }
            }

            // Tips for missions 14, 20 and 22 wait for the cinematic to end, then a few seconds.
            // Once started, the timer keeps counting even if a cinematic plays again, because the
            // increment at the top checks only timerOn.
            if (m.myIndex == 14 && !field.playingCinematic && !shownM14Tip)
            {
                timerOn = true;
                if (timer > 5000)
                {
                    addTutorial("m14tip", new Vector2(0, -75), 190, 10000, false);
                    tuts["m14tip"].addLine("", 5f, true);
                    tuts["m14tip"].addLine("Tip:", 15f, true);
                    tuts["m14tip"].addLine("A guard with the Single Minded", 10f, true);
                    tuts["m14tip"].addLine("trait will follow your branded", 10f, true);
                    tuts["m14tip"].addLine("outside of the red zone.", 30f, true);
                    tuts["m14tip"].boxColor = Color.Green;

                    shownM14Tip = true;
                    timerOn = false;
                    timer = 0;
                }
            }
            if (m.myIndex == 20 && !field.playingCinematic && !shownM20Tip)
            {
                timerOn = true;
                if (timer > 4000)
                {
                    addTutorial("m20tip", new Vector2(0, -75), 190, 10000, false);
                    tuts["m20tip"].addLine("", 5f, true);
                    tuts["m20tip"].addLine("Tip:", 15f, true);
                    tuts["m20tip"].addLine("A guard with the Tires Easily", 10f, true);
                    tuts["m20tip"].addLine("trait will stop to rest every time", 10f, true);
                    tuts["m20tip"].addLine("they kill one of your branded.", 30f, true);
                    tuts["m20tip"].boxColor = Color.Green;

                    shownM20Tip = true;
                    timerOn = false;
                    timer = 0;
                }
            }
            if (m.myIndex == 22 && !field.playingCinematic && !shownM22Tip)
            {
                timerOn = true;
                if (timer > 4000)
                {
                    addTutorial("m22tip", new Vector2(0, -75), 190, 10000, false);
                    tuts["m22tip"].addLine("", 5f, true);
                    tuts["m22tip"].addLine("Tip:", 15f, true);
                    tuts["m22tip"].addLine("A guard with the Suicidal", 10f, true);
                    tuts["m22tip"].addLine("trait will become unstable if you force", 10f, true);
                    tuts["m22tip"].addLine("them to kill enough branded.", 30f, true);
                    tuts["m22tip"].boxColor = Color.Green;

                    shownM22Tip = true;
                    timerOn = false;
                    timer = 0;
                }
            }

            // The three tips for mission 28 appear in a chain. Each needs the flag of the one
            // before, and each closes the earlier box if its key is still present.
            if (m.myIndex == 28 && !field.playingCinematic && !shownM28Tip)
            {
                addTutorial("purpledot", new Vector2(0, -75), 190, 10000, false);
                tuts["purpledot"].addLine("", 5f, true);
                tuts["purpledot"].addLine("Tip:", 15f, true);
                tuts["purpledot"].addLine("A purple dot indicates that you need", 10f, true);
                tuts["purpledot"].addLine("to extract either information or", 10f, true);
                tuts["purpledot"].addLine("an intention from that person.", 30f, true);
                tuts["purpledot"].boxColor = Color.Green;
                shownM28Tip = true;
            }
            // Objective 6 being complete triggers the second tip. The ContainsKey guard covers the
            // case where the first tip's own 10-second dismissal has already removed it.
            if (m.myIndex == 28 && shownM28Tip && !shownM28Tip2 && m.getObjs()[6].isComplete())
            {
                if (tuts.ContainsKey("purpledot"))
                {
                    tuts["purpledot"].addAnimation("collapse 2.5");
                    tuts["purpledot"].addAnimation("hide");
                }
                
                addTutorial("surveyll", new Vector2(0, -75), 190, 10000, false);
                tuts["surveyll"].addLine("", 5f, true);
                tuts["surveyll"].addLine("Tip:", 15f, true);
                tuts["surveyll"].addLine("This intention lets you discover the guards' traits", 10f, true);
                tuts["surveyll"].addLine("by surveying the area from a rooftop. Have someone", 10f, true);
                tuts["surveyll"].addLine("perform this action at the building marked in yellow.", 30f, true);
                tuts["surveyll"].boxColor = Color.Green;
                shownM28Tip2 = true;
            }
            // Mission person 0's drawPermaBox becoming true triggers the third tip.
            if (m.myIndex == 28 && shownM28Tip2 && !shownM28Tip3 && m.missionPeople[0].drawPermaBox)
            {
                if (tuts.ContainsKey("surveyll"))
                {
                    tuts["surveyll"].addAnimation("collapse 2.5");
                    tuts["surveyll"].addAnimation("hide");
                }

                addTutorial("traits", new Vector2(0, -75), 190, 10000, false);
                tuts["traits"].addLine("", 5f, true);
                tuts["traits"].addLine("Tip:", 15f, true);
                tuts["traits"].addLine("You'll need to rip a few more intentions to deal with", 10f, true);
                tuts["traits"].addLine("the guards. Once you have them, create a distraction that", 10f, true);
                tuts["traits"].addLine("matches each guard's traits, and take them out one by one.", 30f, true);
                tuts["traits"].boxColor = Color.Green;
                shownM28Tip3 = true;
            }

            //TUTORIAL UPDATE STUFF
            string toRemove = "";
            // Each box is updated and invisible keys are noted. Removing is done after the loop
            // because a Dictionary cannot be changed while it is being enumerated.
            foreach (string s in tuts.Keys)
            {
                tuts[s].update(gameTime);
                if (!tuts[s].visible)
                    toRemove = s;
            }
            // Only the last invisible key found in this pass is removed; any others stay in tuts
            // until later frames.
            if (toRemove != "")
                tuts.Remove(toRemove);
        }

        /// <summary>
        /// Moves an existing box using the same quarter-screen offset as addTutorial, with positive
        /// Y moving up.
        /// </summary>
        private static void setTutPosition(string key, Vector2 pt)
        {
            tuts[key].setPosition(new Vector2(Game1.screenWidth/4 + pt.X,Game1.screenHeight/4 - pt.Y));
        }

        /// <summary>
        /// Queues a one-second wait, collapse and hide on every live box. It leaves all flags set,
        /// so dismissed prompts are not shown again.
        /// </summary>
        public static void clearTuts()
        {
            foreach (string s in tuts.Keys)
            {
                tuts[s].addAnimation("wait 1000");
                tuts[s].addAnimation("collapse 2.5");
                tuts[s].addAnimation("hide");
            }
        }

        /// <summary>
        /// Empties tuts and returns every flag, counter, timer and stored position to its starting
        /// value, so the whole tutorial sequence can run again from the first mission.
        /// </summary>
        public static void ResetAll()
        {
            tuts.Clear();
            startPosition = new Vector2(0, 0);
            hasMoved = false;
            hasStopped = false;
            hasBranded = false;
            hasDoneBranding = false;
            shownObj = false;
            shownM2Intro = false;
            shownM2Tip = false;
            shownM3Intro = false;
            shownSurvey = false;
            shownSurveyControls = false;
            startCamera = new Vector2(0, 0);
            shownCellphone = false;
            shownM4Tip = false;
            shownM8Tip = false;
            shownM14Tip = false;
            shownM20Tip = false;
            shownM22Tip = false;
            shownM28Tip = false;
            shownM28Tip2 = false;
            shownM28Tip3 = false;
            brandMenuIndex = 0; 
            m2Index = 0;
            timer = 0;
            timerOn = false;
        }

        /// <summary>
        /// Builds a box at pt and stores it under key, after queuing an expand step. Callers must
        /// make sure key is absent, because Dictionary.Add throws on a duplicate.
        /// </summary>
        private static void addTutorial(string key, Vector2 pt, int width, int duration, bool abs)
        {
            // Relative positions are offsets from the quarter-screen point, with Y flipped: pt
            // (0,100) on a 1280x720 screen gives (320, 80), above that point.
            if (!abs)
                pt = new Vector2(Game1.screenWidth/4 + pt.X, Game1.screenHeight/4 - pt.Y);
            MsgBox temp = new MsgBox(pt, width, null, false, true);
            temp.scales = false;
            temp.addAnimation("expand 2.5");
            temp.fillBG = true;
            temp.borderWidth = 3;
            // A positive duration adds wait, collapse and hide so the box dismisses itself. 0 or
            // -1 leaves it open until other code queues its removal.
            if (duration > 0)
            {
                temp.addAnimation("wait " + duration);
                temp.addAnimation("collapse 2.5");
                temp.addAnimation("hide");
            }
            tuts.Add(key, temp);
        }
    }
}
