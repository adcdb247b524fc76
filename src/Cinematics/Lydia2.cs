/*
 * Builds one narrated cutscene by appending a fixed list of lines, one addLine call per line, to a
 * new MovieCinema. The list is then started with play() and the object is returned. Each call
 * passes an image key, a caption, start and end Vector2 values, start and end floats, an int, and
 * two flags. A few calls add a trailing float, and some also add a name string. Flag pairs group
 * calls into runs: true,true marks a call that stands alone, true,false opens a run, false,false
 * continues it, and false,true closes it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Hypno
{
    public static class Lydia2
    {
        /// <summary>
        /// Each call builds and returns a new MovieCinema, so two calls never share an instance.
        /// The addLine calls run in the order the narration reads, and play() is invoked only after
        /// the last one.
        /// </summary>
        public static MovieCinema getCinema()
        {
            MovieCinema c = new MovieCinema();
            // A standalone call: both flags are true. The vector moves from (-290,-285) to
            // (-290,0) and the float from 1.5 to 1.7, with an int of 8000.
            c.addLine("lydia-2-1", "Thinking about what to tell Stephanie, I realized that I hadn't thought about that night since I left the asylum.", new Vector2(-290, -285), new Vector2(-290, 0), 1.5f, 1.7f, 8000, true, true);
            c.addLine("lydia-2-2", "The events that had surrounded me every day there seemed like a distant memory.", new Vector2(0, 0), new Vector2(-100, -100), 1, 1.2f, 7000, true, true);
            c.addLine("lydia-2-3", "But in light of all I'd learned in the past few days they just came rushing back.", new Vector2(-850, -550), new Vector2(-850, -550), 2f, 2f, 8000, true, true);
            // A three-call run: true,false, then false,false, then false,true. Each call starts
            // where the previous one ended. The first two hold (0,-100) at 2, and the third moves
            // from there to (-300,-100) at 2.4.
            c.addLine("lydia-2-3", "I was eight years old, living with my father and big sister.", new Vector2(0, -100), new Vector2(0, -100), 2f, 2f, 8000, true, false);
            c.addLine("lydia-2-3", "Well, she wasn't really my sister.", new Vector2(0, -100), new Vector2(0, -100), 2f, 2f, 7000, false, false);
            c.addLine("lydia-2-3", "Mom left not long after I was born, and Daddy always said I reminded him of her.", new Vector2(0, -100), new Vector2(-300, -100), 2f, 2.4f, 6000, false, true);
            c.addLine("lydia-2-4", "That wasn't a good thing.", new Vector2(0, 0), new Vector2(-200, -100), 1, 1.4f, 6000, true, true);
            c.addLine("lydia-2-5", "Summer always managed to light up Daddy's face when he saw her.", new Vector2(0, 0), new Vector2(-200, -200), 1, 1.4f, 6000, true, true);
            // The two extra arguments, .05f and a name string, first appear here. The same .05f is
            // paired with needlecap, knife and breakingbottle later in the file.
            c.addLine("lydia-2-6", "Things were the other way around for me.", new Vector2(0, 0), new Vector2(-400, -100), 1, 1.4f, 7000, true, true, .05f, "cigarette");
            c.addLine("lydia-2-7", "He took her to dance classes and they'd talk for hours about her \"future\".", new Vector2(-200, -100), new Vector2(0, 0), 1.4f, 1, 7000, true, true);
            c.addLine("lydia-2-3", "Me, well we all knew I didn't have one.", new Vector2(-850, -550), new Vector2(-850, -550), 2f, 2f, 8000, true, true);
            c.addLine("lydia-2-8", "Sometimes people would come by the house to check on Summer.", new Vector2(-300, 0), new Vector2(0, 0), 1.2f, 1, 7000, true, false);
            c.addLine("lydia-2-8", "Daddy said that because she was adopted they had to make sure she was alright.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 8000, false, true);
            c.addLine("lydia-2-4", "Nobody ever came to check on me.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 6000, true, true);
            c.addLine("lydia-2-9", "So one day, while Daddy was showing off her room, I just left.", new Vector2(-400, -400), new Vector2(0, 0), 1.5f, 1, 6000, true, true);
            // In this run the second call starts at (0,0) with 1, matching where the first ended.
            c.addLine("lydia-2-10", "It wasn't long before I ran into this doctor. He told me he could fix me up, make everything better.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 8000, true, false);
            c.addLine("lydia-2-10", "I thought if I went with him, he could make me look less like Mom.", new Vector2(0, 0), new Vector2(-250, 0), 1, 1.5f, 6000, false, true);
            c.addLine("lydia-2-11", "But when he stuck that needle into me everything changed.", new Vector2(0, 0), new Vector2(-400, -100), 1, 1.5f, 5000, true, true, .05f, "needlecap");
            c.addLine("lydia-2-12", "It was as if I was experiencing all the anger and sadness I'd felt for my whole life in a single moment.", new Vector2(0, 0), new Vector2(-400, -100), 1, 1.5f, 6000, true, true);
            c.addLine("lydia-2-13", "I thought my chest was going to explode, and I didn't even notice when he started to dig into my face.", new Vector2(-400, -100), new Vector2(0, 0), 1.4f, 1, 7000, true, true, .05f, "knife");
            c.addLine("lydia-2-14", "Before I knew it I was waking up on the pavement in front of my house.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 8000, true, true);
            c.addLine("lydia-2-15", "The doctor had taken my eyes, but somehow I could still see.", new Vector2(-100, -100), new Vector2(0, 0), 1.3f, 1, 6000, true, false);
            c.addLine("lydia-2-15", "Well, it's not really seeing, more like knowing.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 9000, false, true);
            c.addLine("lydia-2-16", "I hadn't learned to read thoughts then, but I could still feel Daddy and Summer inside.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 9000, true, false);
            c.addLine("lydia-2-16", "I could tell he'd been drinking. That was never good.", new Vector2(0, 0), new Vector2(-500, -75), 1, 1.6f, 6000, false, true);
            c.addLine("lydia-2-17", "He must have seen me out the window, because he dropped the bottle he was holding.", new Vector2(-500, -75), new Vector2(0, 0), 1.4f, 1, 6000, true, true, .05f, "breakingbottle");
            c.addLine("lydia-2-18", "Then his thoughts started to hit me.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 8000, true, true);
            c.addLine("lydia-2-19", "I could see everything he wanted to do to me.", new Vector2(0, 0), new Vector2(-200, -400), 1, 1.5f, 8000, true, false);
            c.addLine("lydia-2-19", "I guess I just snapped.", new Vector2(-200, -400), new Vector2(-200, -400), 1.5f, 1.5f, 7000, false, true);
            c.addLine("lydia-2-7", "It was all Summer's fault. What was so special about her?", new Vector2(-200, -100), new Vector2(0, 0), 1.4f, 1, 6000, true, true);
            c.addLine("lydia-2-20", "And there she was, pulling on Daddy's arm, asking him to look, look what I can do.", new Vector2(-300, -50), new Vector2(0, 0), 1.5f, 1, 7000, true, false);
            c.addLine("lydia-2-20", "I hated her so much!", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 8000, false, true);
            c.addLine("lydia-2-21", "It all came naturally. I could hear the silent rhythm of the pendulum as I pressed her intentions back down onto her.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 9000, true, true);
            // The extra float here is .003f, the smallest in the file, and the int of 2000 is
            // among the shortest. This call ends at (-25,-25) with 1.05, which is exactly where
            // the next call starts, so these two standalone calls still join without a jump.
            c.addLine("lydia-2-22", "She wanted to dance? I would make her dance!", new Vector2(0, 0), new Vector2(-25, -25), 1, 1.05f, 2000, true, true, .003f);   
            c.addLine("lydia-2-23", "And it was beautiful...for the first time in my life, I felt like I was in control.", new Vector2(-25, -25), new Vector2(-60, -75), 1.05f, 1.15f, 2000, true, true, .003f);
            c.addLine("lydia-2-21", "I could see how much Daddy wanted to help her, but I wouldn't let him.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 8000, true, true);
            // Passes only the extra float, .02f, with no name string.
            c.addLine("lydia-2-25", "When she finally collapsed, I left. And there was nothing either of them could do.", new Vector2(0, 0), new Vector2(-100, 0), 1, 1.15f, 10000, true, true, .02f);
            c.addLine("lydia-2-24", "A few days later, these men caught up to me with their little toy guns and took me to that asylum.", new Vector2(-120, -100), new Vector2(0, 0), 1.2f, 1, 7000, true, false);   
            c.addLine("lydia-2-26","",new Vector2(0,0),new Vector2(0,0),1,1,1000,false,false);
            c.addLine("lydia-2-27","",new Vector2(0,0),new Vector2(0,0),1,1,5000,false,true);   
            // Ends on key lydia-2-1, the same key the list started with.
            c.addLine("lydia-2-1", "But Stephanie didn't need to know all of that.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 10000, true, true);
            // play() is called before returning, so the caller gets an instance that has already
            // been started.
            c.play();
            return c;
        }
    }
}
