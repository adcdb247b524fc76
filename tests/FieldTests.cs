/*
 * Plays mission 1 through the GameHarness and checks on-field controls: walking with the left
 * stick, the B stop square, ripping an intention with A, branding with the Y menu, choosing a map
 * location, and the survey camera with its zoom and overlays. start runs first in every test: it
 * begins the mission, caches the DrawingField in field and lets 30 steps pass. Helpers find a
 * walker by world position, move Lydia onto them and stop them, so the brand menu has a selected
 * person. Menu state is read from the brand menu's Intents columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Xunit;

namespace Hypno.Tests
{
    // On-field play in a mission with people about (Drinking Games: no conversation, no tutorial pause).
    [Collection("game")]
    public class FieldTests
    {
        readonly GameHarness h;
        /// <summary>
        /// Set by start and null until start runs; every test calls start before using it.
        /// </summary>
        DrawingField field;

        public FieldTests(GameHarness h) { this.h = h; }

        void start()
        {
            h.startMission(1);
            field = h.get<DrawingField>("field");
            h.step(30, true);
        }

        /// <summary>
        /// World position is the tile's position plus the person's offset within the tile.
        /// </summary>
        static Vector2 world(Person p) { return p.getTileInfo().Position + p.getPosition(); }

        List<Person> walkers() { return field.grid.SelectMany(t => t.getPop()).Where(p => p.alive && !p.indoors).ToList(); }

        // Puts Lydia on the nearest walker that suits, one with nobody else close by.
        Person meet(Func<Person, bool> ok)
        {
            List<Person> all = walkers();
            // Keeps unbranded walkers with no other walker within 20 world units and takes the one
            // nearest Lydia; First throws if none qualifies.
            Person p = all.Where(q => !q.branded && ok(q) && all.All(r => r == q || Vector2.Distance(world(r), world(q)) > 20))
                .OrderBy(q => Vector2.Distance(world(q), field.character.getPosition())).First();
            h.run(() => field.character.setPosition(world(p)));
            return p;
        }

        // Meets a walker and stops them with B: the one Lydia can rip and brand.
        Person stopPasserby(Func<Person, bool> ok)
        {
            Person p = meet(ok);
            // B is held for 10 steps and then released; the person must then be the field's
            // selected person.
            h.press(Pad.B);
            h.step(10, true);
            h.release(Pad.B);
            h.step();
            Assert.Same(p, GameHarness.get<Person>(field, "selected"));
            return p;
        }

        void openBrandMenu()
        {
            h.tap(Pad.Y);
            h.step(45, true); // the menu's opening animation
            Assert.True(field.brand.Visible);
            Assert.True(field.paused);
        }

        void stickDown()
        {
            // A y of -1 moves the selection down one row.
            h.leftStick(0, -1);
            h.step();
            h.leftStick(0, 0);
            h.step(20, true); // the menu takes one move per 300 ms
        }

        /// <summary>
        /// Column 0 lists the intentions chosen so far; once Travel is opened, the rip test looks
        /// for the ripped place in column 2.
        /// </summary>
        List<List<string>> menuColumns() { return GameHarness.get<List<List<string>>>(field.brand, "Intents"); }

        [Fact]
        public void leftStickWalksLydiaAndCameraFollows()
        {
            start();
            Vector2 from = field.character.getPosition();
            h.leftStick(0, -1); // down the street
            h.step(60, true);
            h.leftStick(0, 0);
            h.step(10, true);
            Vector2 to = field.character.getPosition();
            // Moving more than 50 units in 60 steps with X unchanged shows the stick moves Lydia
            // straight along the street.
            Assert.True(to.Y - from.Y > 50, $"{from} -> {to}");
            Assert.Equal(from.X, to.X);
            // The camera sits at Lydia's position minus half the screen in world units; e.g. a
            // 1280 by 720 screen at scale 2 subtracts (320, 180), which centres her.
            Assert.Equal(to - new Vector2(Game1.screenWidth, Game1.screenHeight) / field.scale / 2, field.camera);
            Color[] screen = h.screenshot();
            // The pixel index is row times screenWidth plus column, taken at the screen centre.
            Assert.True(GameHarness.near(h.texColor("person"), screen[Game1.screenHeight / 2 * Game1.screenWidth + Game1.screenWidth / 2]), "Lydia not at the centre");

            // Nobody on the map can be picked as a random target: the street goes on, the one who asked has none.
            List<Person> all = field.grid.SelectMany(t => t.getPop()).ToList();
            Person asker = walkers().First();
            try
            {
                // With canInsane false for everyone, no one can serve as the random target asker
                // asks for.
                h.run(() => { all.ForEach(q => q.canInsane = false); asker.targetFlag = "random"; });
                // The step runs on a task with a 10-second limit, so a hang fails the assertion
                // instead of stalling the suite.
                Assert.True(Task.Run(() => h.step()).Wait(10000), "the street hangs");
                Assert.Null(asker.getTarget());
            }
            finally { all.ForEach(q => q.canInsane = true); } // from this thread: it also frees a hung game thread
        }

        [Fact]
        public void holdingBStopsPeopleInTheSquareAndShowsTheirIntentions()
        {
            start();
            Person p = meet(q => true);
            h.press(Pad.B);
            h.step(10, true);
            // As the loop below uses it, X and Y are the square's centre and Z and W its size; the
            // size must grow by more than 50 between 10 and 60 steps of holding B, and stay
            // square.
            float small = field.character.stopSquare.Z;
            h.step(50, true);
            Vector4 square = field.character.stopSquare;
            Assert.True(small > 0 && square.Z > small + 50 && square.Z == square.W, $"{small}, {square}");
            Assert.True(p.stopped && p.isBoxVisible());
            foreach (Person q in walkers())
            {
                Vector2 d = world(q) - new Vector2(square.X, square.Y);
                // A one-unit band on each edge counts as neither inside nor outside, so people
                // standing on the border are not judged.
                bool inside = Math.Abs(d.X) < square.Z / 2 - 1 && Math.Abs(d.Y) < square.W / 2 - 1;
                bool outside = Math.Abs(d.X) > square.Z / 2 + 1 || Math.Abs(d.Y) > square.W / 2 + 1;
                if (inside) Assert.True(q.stopped && q.isBoxVisible(), q.getName() + " in the square walks on");
                if (outside) Assert.False(q.stopped || q.isBoxVisible(), q.getName() + " outside the square is stopped");
            }
            h.release(Pad.B);
            h.step();
            Assert.True(p.stopped); // the square stays while Lydia is in it
            h.tap(Pad.B); // and B takes it away
            // B while the square is up sets its size to 0 and releases the person.
            Assert.Equal(0, field.character.stopSquare.Z);
            Assert.False(p.stopped || p.isBoxVisible());
        }

        [Fact]
        public void aRipsTheSelectedPersonsIntention()
        {
            // intentList is copied first and restored in finally, because ripping adds an
            // intention to it.
            List<string> intents = new List<string>(MissionControl.intentList);
            try
            {
                start();
                // The person must be heading for some place other than Home, so the rip adds a new
                // Travel place.
                Person p = stopPasserby(q => q.getKeyIntentions()[0].StartsWith("goto ") && !q.getKeyIntentions()[0].StartsWith("goto Home"));
                h.tap(Pad.A);
                Assert.Equal("confused#0", p.getKeyIntentions()[0]);
                List<string> alert = GameHarness.get<List<string>>(GameHarness.get<MsgBox>(field, "alertBox"), "finalLines");
                Assert.Equal("Intention Added!", alert[0]);
                List<IntentionNode> places = field.character.getRootIntentions().findNode("Travel").getSubList();
                Assert.Equal(3, places.Count); // Select Map Location, Home and the ripped place

                openBrandMenu();
                h.tap(Pad.A); // <Add Intention>
                h.tap(Pad.A); // Travel
                // places[2], the ripped place, must appear in the Travel column.
                Assert.Contains(places[2].Name, menuColumns()[2]);
            }
            finally { h.run(() => { MissionControl.intentList.Clear(); MissionControl.intentList.AddRange(intents); }); }
        }

        [Fact]
        public void yBrandsUpToFourIntentionsThatAreCarriedOut()
        {
            // The returned action is run in finally so that Advancement and Player are handed back
            // however the test ends.
            Action restore = GameHarness.statics(typeof(Advancement), typeof(Player));
            try
            {
                start();
                Person p = stopPasserby(q => true);
                openBrandMenu();
                // Each round adds Wait with a 1-second time; one stick move down from <Add
                // Intention> selects Wait.
                for (int i = 0; i < 4; i++)
                {
                    h.tap(Pad.A); // <Add Intention>
                    stickDown();
                    h.tap(Pad.A); // Wait
                    h.tap(Pad.A); // Time
                    h.tap(Pad.A); // 1 second
                }
                Assert.Equal(new[] { "Wait", "Wait", "Wait", "Wait" }, menuColumns()[0]); // four, and no room for more
                h.tap(Pad.B); // takes the last back
                Assert.Equal(new[] { "Wait", "Wait", "Wait", "<Add Intention>" }, menuColumns()[0]);
                h.tap(Pad.A); // <Add Intention>
                // Two moves down select Kill, then Self and Hands make the fourth intention a
                // suicide.
                stickDown();
                stickDown();
                h.tap(Pad.A); // Kill
                h.tap(Pad.A); // Self
                h.tap(Pad.A); // Hands
                Assert.Equal(new[] { "Wait", "Wait", "Wait", "Kill" }, menuColumns()[0]);
                Assert.Equal(4, field.brand.getKeyIntents().Count);

                // The counts are taken before the menu closes, so the checks below prove one new
                // death and one new suicide.
                int deaths = Advancement.totalDeaths, suicides = Advancement.totalSuicides;
                h.tap(Pad.Y);
                Assert.False(field.brand.Visible || field.paused);
                Assert.True(p.branded);
                Assert.Contains(p, MissionControl.brandedList);
                h.tap(Pad.B); // lift the stop square
                // Allows at most 600 steps for the three waits and the kill.
                for (int i = 0; i < 60 && p.alive; i++) h.step(10, true);
                Assert.False(p.alive);
                Assert.Equal(deaths + 1, Advancement.totalDeaths);
                Assert.Equal(suicides + 1, Advancement.totalSuicides);
            }
            finally { h.run(restore); }
        }

        [Fact]
        public void travelToAMapLocationPickedOnTheStreet()
        {
            start();
            Person p = stopPasserby(q => true);
            openBrandMenu();
            h.tap(Pad.A); // <Add Intention>
            h.tap(Pad.A); // Travel
            h.tap(Pad.A); // <Select Map Location>
            // Mode 3 is the map-location pick: the menu hides while the camera moves.
            Assert.Equal(3, field.cameraMode);
            Assert.False(field.brand.Visible);
            float x = field.camera.X;
            h.leftStick(1, 0);
            h.step(30, true);
            h.leftStick(0, 0);
            Assert.True(field.camera.X > x + 100);

            Color[] screen = h.screenshot(); // the red mark on the chosen street point
            Vector2 pt = GameHarness.get<Vector2>(field, "selectedPt");
            Tile tile = GameHarness.get<Tile>(field, "selectedTile");
            // The same world-to-screen conversion as the camera uses: subtract the camera and
            // multiply by the scale.
            Vector2 mark = (pt + tile.getPosition() - field.camera) * field.scale;
            Assert.True(GameHarness.near(Color.Red, screen[(int)mark.Y * Game1.screenWidth + (int)mark.X]));

            h.tap(Pad.A);
            Assert.Equal(0, field.cameraMode);
            Assert.True(field.brand.Visible);
            Assert.Equal("Travel", menuColumns()[0][0]);
            List<string> go = field.brand.getFinal()[0];
            // The Travel choice becomes two strings; e.g. tile 12 and point (40, 8) give "goto
            // CustomT,12" and "goto Custom,40,8".
            Assert.Equal(new[] { "goto CustomT," + tile.getInfo().Number, "goto Custom," + pt.X + "," + pt.Y }, go);
            h.tap(Pad.Y);
            Assert.Equal(go, p.getIntentions().Skip(1));

            // A trip to the cell station heads for the nearest cell station.
            int cell = 0;
            // The walker must not already stand on their nearest cell station, and that station
            // must differ from the nearest shipping depot, so the end of the path tells the two
            // apart.
            Person q = walkers().First(w =>
            {
                TileInfo info = w.getTileInfo();
                cell = info.getNearest("cell station");
                return !w.branded && cell != info.Number && cell != info.getNearest("shipping depot");
            });
            h.run(() => q.brand(new List<string> { "goto CellStation", "enter" }, new List<string> { "goto CellStation#0" }, true));
            h.step();
            // The planned path must end on the tile number of the nearest cell station.
            Assert.Equal(cell, GameHarness.get<List<int>>(q, "curPath").Last());
        }

        [Fact]
        public void rightShoulderSurveysWithStickTriggersAndOverlays()
        {
            Action restore = GameHarness.statics(typeof(Player));
            try
            {
                start();
                // Triggers and emotions start at zero, so the scale does not drift and no overlays
                // are available at first.
                h.triggers(0, 0);
                h.run(() => Player.anguish = Player.rage = 0);
                h.tap(Pad.RightShoulder);
                h.step(60, true);
                Assert.Equal(2, field.cameraMode);
                Assert.Equal(field.baseScale / 2, field.scale); // zoomed out over the city

                float x = field.camera.X;
                h.rightStick(1, 0);
                h.step(20, true);
                h.rightStick(0, 0);
                Assert.True(field.camera.X > x + 100);
                float scale = field.scale;
                h.triggers(0, 1);
                h.step(20, true);
                // The right trigger must zoom in by more than 10% in 20 steps; 40 steps of the
                // left trigger must then bring the scale below where it started.
                Assert.True(field.scale > scale * 1.1f);
                h.triggers(1, 0);
                h.step(40, true);
                h.triggers(0, 0);
                Assert.True(field.scale < scale);

                // The banner is sampled 268 pixels right of the title-safe area's left edge and 36
                // above its bottom.
                Point banner = new Point(Game1.titleSafeArea.X + 268, Game1.titleSafeArea.Bottom - 36);
                Func<Color> bannerShown = () => h.screenshot()[banner.Y * Game1.screenWidth + banner.X];
                h.tap(Pad.A); // no milestones: no overlays
                Assert.Equal(0, field.overlayMode);
                // With anguish 3 and rage 4, A cycles the overlay through 1 and 2 and back to 0,
                // and the sampled banner pixel shows each overlay's colour.
                h.run(() => { Player.anguish = 3; Player.rage = 4; });
                h.tap(Pad.A);
                Assert.Equal(1, field.overlayMode);
                Assert.True(GameHarness.near(h.texColor("findweapons-overlay"), bannerShown()));
                h.tap(Pad.A);
                Assert.Equal(2, field.overlayMode);
                Assert.True(GameHarness.near(h.texColor("newintentions-overlay"), bannerShown()));
                h.tap(Pad.A);
                Assert.Equal(0, field.overlayMode);

                // A second right-shoulder press returns the camera to mode 0 at the base scale.
                h.tap(Pad.RightShoulder);
                h.step(60, true);
                Assert.Equal(0, field.cameraMode);
                Assert.Equal(field.baseScale, field.scale);
            }
            finally { h.run(restore); h.triggers(0, 0); }
        }
    }
}
