/*
 * Builds a longer narrated cutscene in the same way: it fills a new MovieCinema with addLine
 * calls, calls play(), and returns it. Many calls pass an empty caption and carry only movement
 * and the trailing float and name arguments. Spoken lines are wrapped in Convert.ToChar(34), which
 * is the same double-quote character that a \" escape gives. Flag pairs again mark standalone
 * calls and multi-call runs. Keys from another sequence, such as lydia-1-16, are reused here.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Hypno
{
    public static class Lydia3
    {
        /// <summary>
        /// Returns a new, already-played MovieCinema on every call, and no state is shared between
        /// calls.
        /// </summary>
        public static MovieCinema getCinema()
        {
            MovieCinema c = new MovieCinema();
            // Uses the same start and end vectors, floats and int as the first line of the Lydia2
            // list. The next call, however, starts at (-290,0) with 1.5f and not 1.7f.
            c.addLine("lydia-3-1", "As my branded pushed open the door, I hardly knew what to expect.", new Vector2(-290, -285), new Vector2(-290, 0), 1.5f, 1.7f, 8000, true, true);
            c.addLine("lydia-3-2", "But there he was--the doctor--just as I remembered him from that night.", new Vector2(-290, 0), new Vector2(0, 0), 1.5f, 1f, 6000, true, true);
            c.addLine("lydia-3-3", "I couldn't make him kill himself, but there were so many other ways...", new Vector2(0, 0), new Vector2(0, 0), 1f, 1f, 8000, true, true);
            c.addLine("lydia-3-4", "", new Vector2(0, 0), new Vector2(0, 0), 1f, 1f, 300, true, false, .5f, "gun_immd");
            c.addLine("lydia-3-4", "", new Vector2(0, 0), new Vector2(-290, 0), 1f, 1.7f, 500, false, false, 1f);
            c.addLine("lydia-3-4", "", new Vector2(-290, 0), new Vector2(-800, -50), 1.7f, 2.5f, 1, false, false, 1f);
            c.addLine("lydia-3-5", "", new Vector2(-800, -50), new Vector2(-800, -50), 2.5f, 2.5f, 500, false, false, 1f, "gun_immd"); 
            c.addLine("lydia-3-5", "", new Vector2(-800, -50), new Vector2(-100, 0), 2.5f, 1.7f, 1, false, false, 1f);
            c.addLine("lydia-3-6", "", new Vector2(-100, 0), new Vector2(-100, 0), 1.7f, 1.7f, 500, false, false, 1f, "gun_immd");
            // new Vector2() is (0,0), which matches the (0,0) and 1f that the next call starts
            // from.
            c.addLine("lydia-3-6", "", new Vector2(-100, 0), new Vector2(), 1.7f, 1f, 1000, false, false, .5f);
            c.addLine("lydia-3-6", "The shots came out of nowhere. In seconds, everything had changed.", new Vector2(0, 0), new Vector2(0, 0), 1f, 1f, 9000, false, true);
            c.addLine("lydia-3-7", "Stephanie...that bitch had betrayed me, and now that she'd killed the doctor, she had my eyes.", new Vector2(0, 0), new Vector2(-400, -50), 1f, 1.5f, 7000, true, true);
            c.addLine("lydia-3-8", "There had to be someone else around, someone I could send at her, but the street was empty.", new Vector2(0, 0), new Vector2(-100,-200), 1f, 1.5f, 7000, true, true);
            c.addLine("lydia-3-9", "I was trapped - I had to keep her talking long enough to let someone come along.", new Vector2(0, 0), new Vector2(-200,-50), 1f, 1.5f, 6000, true, false);
            // Opens a two-call run whose second call stays at (-200,-50) with 1.5f.
            c.addLine("lydia-3-29", Convert.ToChar(34) + "What the hell do you want from me?" + Convert.ToChar(34) + " I asked her.", new Vector2(-200,-50), new Vector2(-200,-50), 1.5f, 1.5f, 7000, false, true);
            c.addLine("lydia-3-10",Convert.ToChar(34) + "I told you before...I need someone killed: you." + Convert.ToChar(34) , new Vector2(-200, -10), new Vector2(0,0), 1.5f, 1f, 6000, true, false);
            c.addLine("lydia-3-10", Convert.ToChar(34) + "Come on, don't your remember me?" + Convert.ToChar(34), new Vector2(0,0), new Vector2(0,0), 1f, 1f, 7000, false, true);
            // A standalone call with an empty caption and an extra float of .2f. It starts at
            // (-200,-50), not at the (0,0) where the previous run ended.
            c.addLine("lydia-3-30", "", new Vector2(-200, -50), new Vector2(0,0), 1.5f, 1f, 4000, true, true,.2f);
            c.addLine("lydia-3-31", Convert.ToChar(34) + "Well that won't do. Let me see what I can do to fix that." + Convert.ToChar(34), new Vector2(0,0), new Vector2(0,0), 1f, 1f, 8000, true, false, .02f);
            c.addLine("lydia-3-12","",new Vector2(0,0),new Vector2(0,0),1f,1f,400,false,false, .05f, "gun_immd");
            c.addLine("lydia-3-13","",new Vector2(-100,-300),new Vector2(-100,-300),1.7f,1.7f,2000,false,false);
            c.addLine("lydia-3-11", "", new Vector2(0, 0), new Vector2(0, 0), 1f, 1f, 2000, false, false);
            c.addLine("lydia-3-12", "", new Vector2(0, 0), new Vector2(0, 0), 1f, 1f, 400, false, false, .05f, "gun_immd");
            c.addLine("lydia-3-13", "", new Vector2(-600, -400), new Vector2(-600, -400), 2f, 2f, 1000, false, false);
            c.addLine("lydia-3-14", "", new Vector2(0, 0), new Vector2(0, 0), 1f, 1f, 5000, false, true);
            c.addLine("lydia-3-15", "", new Vector2(-200,-150), new Vector2(0, 0), 1.5f, 1f, 5000, true, true,.3f);
            c.addLine("lydia-3-17", "Summer!", new Vector2(-200,-20), new Vector2(0,0), 1.5f,1f,4000,true,false,.3f);
            c.addLine("lydia-3-32","",new Vector2(0,0),new Vector2(0,0),1f,1f,1000,false,false);   
            c.addLine("lydia-3-33","",new Vector2(0,0),new Vector2(0,0),1f,1f,500,false,false);
            c.addLine("lydia-3-33", "She was supposed to be dead! I killed her!",new Vector2(0,0),new Vector2(0,0),1f,1f,7000,false,true);
            c.addLine("lydia-3-14", "And even so, I never thought she'd have the guts.",new Vector2(0,0),new Vector2(-300,-400),1f,1.5f,3000,true,false);
            c.addLine("lydia-3-14", Convert.ToChar(34) + "Where's Daddy? Didn't he want to come along, enjoy the show?" + Convert.ToChar(34), new Vector2(-300, -400), new Vector2(-300, -400), 1.5f, 1.5f, 9000, false, true);   
            c.addLine("lydia-3-16", Convert.ToChar(34) + "Dad left. I haven't seen him since that night. You've got three guesses as to why." +Convert.ToChar(34),new Vector2(0,0),new Vector2(-100,-100),1,1.3f,9000,true,false);
            // The three calls after the first hold (-100,-100) at 1.3f, where the first call
            // ended.
            c.addLine("lydia-3-16", Convert.ToChar(34) + "I've hunted you for ten years. Fuck, I even had a whole speech ready." + Convert.ToChar(34), new Vector2(-100,-100),new Vector2(-100,-100),1.3f,1.3f,7000,false,false);   
            c.addLine("lydia-3-16", Convert.ToChar(34) + "But now that I see you, I realize you don't deserve to live that much longer." + Convert.ToChar(34),new Vector2(-100,-100),new Vector2(-100,-100),1.3f,1.3f,8000,false,false);
            c.addLine("lydia-3-16", Convert.ToChar(34) + "Goodbye, Lydia." + Convert.ToChar(34),new Vector2(-100,-100),new Vector2(-100,-100),1.3f,1.3f,6000,false,true);
            c.addLine("lydia-3-18", "",new Vector2(0,0),new Vector2(0,0),1f,1f,4000,true,true);
            // Opens a run with an int of 1 and gun_immd. It is closed by a call that borrows key
            // lydia-1-16.
            c.addLine("lydia-3-19", "",new Vector2(0,0),new Vector2(-200,-100),1,1.2f,1,true,false, 0.02f, "gun_immd");
            c.addLine("lydia-1-16","",new Vector2(0,0),new Vector2(0,0),1f,1f,4000,false,true);
            c.addLine("lydia-3-20", "",new Vector2(0,0),new Vector2(-400,-100),1,2f,7000,true,true);
            c.addLine("lydia-3-21", "", new Vector2(-350, -400), new Vector2(0, 0), 2f, 1, 7000, true, true);
            c.addLine("lydia-3-22", "", new Vector2(-130, -180), new Vector2(0, 0), 2f, 1, 7000, true, true, .05f, "needlecap");
            c.addLine("lydia-3-23", "", new Vector2(0, 0), new Vector2(-300, 0), 1f, 1.5f, 7000, true, true, .05f, "knife");
            // Key lydia-1-16 again, this time as a standalone call with a caption.
            c.addLine("lydia-1-16","Four hours later...",new Vector2(0,0),new Vector2(0,0),1f,1f,5000,true,true);
            // The only call that passes phonering2.
            c.addLine("lydia-3-24","",new Vector2(0,0),new Vector2(-300,0),1,1.5f,7000,true,true,.05f, "phonering2");
            c.addLine("lydia-3-25", Convert.ToChar(34) + "Hello, Darius." + Convert.ToChar(34), new Vector2(-200,-100),new Vector2(0,0),1.5f,1f,6000,true,true);
            c.addLine("lydia-3-26", Convert.ToChar(34) + "I'm sure you're already aware that your precious weapon, Lydia, is dead." + Convert.ToChar(34),new Vector2(0,0),new Vector2(-300,0),1,1.5f,6000,true,true);
            c.addLine("lydia-3-27", Convert.ToChar(34) + "And that the men you sent to kill me have joined her." + Convert.ToChar(34),new Vector2(-600,0),new Vector2(0,0),1.6f,1,6000,true,true);  
            c.addLine("lydia-3-25", Convert.ToChar(34) + "But I'm not calling to tell you that. I'm calling to tell you what I know." + Convert.ToChar(34),new Vector2(0,0),new Vector2(0,0),1,1,9000,true,true);
            c.addLine("lydia-3-26", Convert.ToChar(34) + "I know what you've done to my life by making her." + Convert.ToChar(34),new Vector2(0,0),new Vector2(0,0),1,1,8000,true,true);   
            // The last multi-call run: it moves from (-200,0) at 1.5f to (0,0) at 1, and then
            // holds there for two calls.
            c.addLine("lydia-3-28", Convert.ToChar(34) + "I know I'm not the first, but I swear I will be the last." + Convert.ToChar(34), new Vector2(-200,0), new Vector2(0,0),1.5f,1,8000,true,false);
            c.addLine("lydia-3-28", Convert.ToChar(34) + "I am coming for you." + Convert.ToChar(34),new Vector2(0,0),new Vector2(0,0),1,1,6000,false,false);
            c.addLine("lydia-3-28", Convert.ToChar(34) + "Whatever it takes." + Convert.ToChar(34),new Vector2(0,0),new Vector2(0,0),1f,1,7000,false,true);   
            // The closing four calls are standalone, with empty captions and .02f. Each starts at
            // (0,0) with 1f and ends at its own offset and float.
            c.addLine("lydia-3-34", "", new Vector2(0,0), new Vector2(-215, -140), 1f, 1.35f, 6000, true,true, 0.02f);
            c.addLine("lydia-3-35", "", new Vector2(0,0), new Vector2(-265, -100), 1f, 1.35f, 10000, true,true, 0.02f);
            c.addLine("lydia-3-36", "", new Vector2(0,0), new Vector2(-150, -150), 1f, 1.25f, 6000, true,true, 0.02f);
            c.addLine("lydia-3-37", "", new Vector2(0,0), new Vector2(-150, -150), 1f, 1.25f, 6000, true,true, 0.02f);
            // play() is called after every line has been added, and the same object is returned.
            c.play();
            return c;
        }
    }
}
