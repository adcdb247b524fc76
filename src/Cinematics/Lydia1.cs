/*
 * Builds a narrated MovieCinema sequence. Each addLine call appends one entry made of a key, a
 * caption (empty for silent entries), a start and end vector, a start and end scale, a duration
 * and two flags, and some entries add a float and a string. Entries are added in script order, and
 * the finished instance is started with play() before it is returned. A trial build gets a short
 * three-entry sequence instead of the full story. Each call creates a new instance, so nothing is
 * shared between calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Hypno {
	public static class Lydia1 {
		public static MovieCinema getCinema() {
			MovieCinema c = new MovieCinema();

			// Guide.IsTrialMode is the XNA GamerServices flag for a trial run. The early return
			// means none of the story entries below are added. The trial durations sum to 3000 +
			// 6000 + 10000 = 19000.
			if (Guide.IsTrialMode) {
				c.addLine("lydia-1-16", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 3000, true, true);
				c.addLine("trial-1", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 6000, true, true);
				c.addLine("trial-2", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 10000, true, true);
				c.play();
				return c;
			}


			// Opens with the same silent "lydia-1-16" entry that starts the trial branch; the same
			// entry is reused near the end.
			c.addLine("lydia-1-16", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 3000, true, true);
			c.addLine("lydia-1-1", "My name is Lydia Wilson. I've been blind since I was eight.", new Vector2(-100, -100), new Vector2(-290, -285), 1.5f, 1.5f, 6000, true, true);
			c.addLine("lydia-1-2", "Ever since the night Daddy took me to that...house of fun.", new Vector2(-300, -300), new Vector2(0, 0), 1.5f, 1f, 4000, true, true);
			c.addLine("lydia-1-1", "They called it solitary confinement, but I was never really alone.", new Vector2(-50, -250), new Vector2(-300, -250), 1.5f, 1.5f, 5000, true, true);

			// These four entries form a chain where each entry's end vector and end scale become
			// the next entry's start values. The x value moves -410, -358.75, -307.5, -246.25
			// (51.25 per step) and the scale moves 2, 1.75, 1.5, 1.25 (0.25 per step). Only the
			// first entry sets the first flag and passes a trailing string.
			c.addLine("lydia-1-3", "At any moment, I can feel every person in the city.", new Vector2(-410, 0), new Vector2(-410, 0), 2, 2, 5500, true, false, 0.05f, "crowd");
			c.addLine("lydia-1-3", "What they're thinking...", new Vector2(-410, 0), new Vector2(-358.75f, 0), 2f, 1.75f, 3000, false, false, 0.2f);
			c.addLine("lydia-1-3", "What they're doing...", new Vector2(-358.75f, 0), new Vector2(-307.5f, 0), 1.75f, 1.5f, 3000, false, false, 0.2f);
			c.addLine("lydia-1-3", "For every second of their miserable lives!", new Vector2(-307.5f, 0), new Vector2(-246.25f, 0), 1.5f, 1.25f, 4000, false, false, 0.2f);

			c.addLine("lydia-1-18", "People really are pathetic.", new Vector2(-410, 0), new Vector2(-307.5f, 0), 2, 1.5f, 4000, true, true);

			c.addLine("lydia-1-4", "Like this one woman I used to watch. There she was at home, washing her husband's clothes.", new Vector2(0, -300), new Vector2(0, 0), 1.5f, 1f, 5000, true, true);
			// In this same-key pair, the first entry's end vector (-150, 0) and scale 1.2 are the
			// second entry's start values. The flags split as (true, false) then (false, true),
			// the same pattern as the later "lydia-1-8"/"lydia-1-19" pair.
			c.addLine("lydia-1-5", "But she and I both knew he didn't need them at that hotel three blocks away.", new Vector2(0, 0), new Vector2(-150, 0), 1, 1.2f, 5000, true, false);
			c.addLine("lydia-1-5", "Pitiful. I knew I'd make them dance once I got out.", new Vector2(-150, 0), new Vector2(-150, 0), 1.2f, 1.2f, 6000, false, true);
			c.addLine("lydia-1-1", "You see, I don't just know what every one of those idiots out there is up to...", new Vector2(-100, -100), new Vector2(-290, -285), 1.5f, 1.5f, 4000, true, true);
			c.addLine("lydia-1-6", "If they get too near, I can rip it away just as easily!", new Vector2(0,0), new Vector2(0, 0), 1, 1, 7000, true, true);

			c.addLine("lydia-1-7", "And the best part is, once I've got it, it only takes a thought to sear it back down on any of them.", new Vector2(-205, 0), new Vector2(0, 0), 1.5f, 1f, 7000, true, true);

			c.addLine("lydia-1-18", "I made them let me out a couple times, but they always got me back and drugged me up.", new Vector2(-50, -250), new Vector2(0, 0), 1.5f, 1f, 3000, true, true, 0.02f);
			c.addLine("lydia-1-8", "Then it'd be hours listening to some fucking shrink blab on.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 7000, true, false);
			c.addLine("lydia-1-19", "But all he ever really thought about was what his newest slut was wearing that day.", new Vector2(0, 0), new Vector2(-500, 0), 1, 1.7f, 6000, false, true);

			c.addLine("lydia-1-9", "All those people just needed to die!", new Vector2(0, 0), new Vector2(-205, 0), 1, 1.5f, 5000, true, true, 0.05f);

			c.addLine("lydia-1-7", "And one day, I found a way.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 7000, true, true);

			c.addLine("lydia-1-2", "A new patient got transferred in...", new Vector2(0, -100), new Vector2(-440, -100), 1.5f, 1.5f, 3000, true, true, 0.07f);
			c.addLine("lydia-1-20", "Day and night, all she thought about was ending her life.", new Vector2(-550, -100), new Vector2(0, 0), 2.5f, 1f, 6000, true, true);

			c.addLine("lydia-1-7", "Right away I knew we would make a great team!", new Vector2(-205, 0), new Vector2(0, 0), 1.5f, 1f, 8000, true, true);
			c.addLine("lydia-1-6", "Once I'd ripped her intentions, I was out of my cell in less than a minute.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 9000, true, true);

			// From here to the "lydia-1-15" entry, only the first entry sets the first flag and
			// only the last sets the second. The first four entries pass a trailing string, and
			// three of the seven have an empty caption.
			c.addLine("lydia-1-10", "Without my sight they were all just dots and lines, but I could still hear the symphony I was conducting.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 9000, true, false, 0.05f, "hanging");
			c.addLine("lydia-1-11", "God, I love this part!", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 7000, false, false, 0.05f, "bottle");
			c.addLine("lydia-1-12", "You see, the best thing was: end of the day, the only one I left alive was my new best friend.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 8000, false, false, 0.05f, "strangle");
			c.addLine("lydia-1-13", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 7000, false, false, 0.05f, "hanging");
			c.addLine("lydia-1-13", "At least she got something right.", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 7000, false, false);
			c.addLine("lydia-1-14", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 6000, false, false);
			c.addLine("lydia-1-15", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 7000, false, true);

			// Closes by repeating the silent opening entry. The final entry runs from (0, 0) to
			// (-200, -200) and scales from 1 to 1.35 over 10000, the longest duration in the full
			// sequence.
			c.addLine("lydia-1-16", "", new Vector2(0, 0), new Vector2(0, 0), 1, 1, 3000, true, true);
			c.addLine("lydia-1-17", "", new Vector2(0, 0), new Vector2(-200, -200), 1, 1.35f, 10000, true, true, 0.02f);




			// As in the trial branch, play() runs only after every entry is added, so callers
			// receive a sequence that has already been started.
			c.play();
			return c;
		}
	}
}
