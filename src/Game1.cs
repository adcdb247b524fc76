/*
 * Runs the game through the XNA Game lifecycle. Initialize triggers LoadContent, which sizes the
 * screen, registers every texture and font with a DrawingField under string keys, and lays out the
 * city grid from the room list that BuildMap returns. Each Update first settles storage-device
 * selection, profile sign-in, saving and a one-time load of the save, and it returns early while
 * any of those waits on the Guide. It then drives the menu, plays a cinematic, or forwards
 * edge-detected gamepad input to MissionControl and the field, and Draw makes the same three-way
 * choice. Cinematics swap assets between two content managers: the main set is unloaded while a
 * movie's frames and the menu assets it needs load through cinemaContent, and the main set is
 * reloaded when the movie stops.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using System.Xml.Serialization;

namespace Hypno
{
    /// <summary>
    /// Owns the single DrawingField, the current cinematic and the storage device, and routes all
    /// gamepad input to the menu, the cinematic or the field. The public static fields are set here
    /// and left public so other classes can read them.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The GraphicsDeviceManager is created in the constructor and configured in Initialize
        /// once LoadContent has decided the screen size.
        /// </summary>
        private GraphicsDeviceManager graphics;
        /// <summary>
        /// Recreated each time LoadContent runs, so a field reset disposes the old batch before
        /// calling LoadContent again.
        /// </summary>
        private SpriteBatch spriteBatch;
        private GraphicsDevice device;
        /// <summary>
        /// True when the display mode is taller than 480 lines. In that case the game renders at
        /// the native display size; otherwise it uses a fixed 1024×768 buffer and rescales the
        /// title-safe area to match.
        /// </summary>
        public static bool HD = false;
        /// <summary>
        /// Holds every registered texture and font plus the map tiles. LoadContent replaces it with
        /// a new instance, so anything stored on the old field is lost on a reset.
        /// </summary>
        private DrawingField field;
        /// <summary>
        /// Set in LoadContent and then read by Initialize for the back-buffer size, which is why
        /// Initialize sets the buffer only after base.Initialize.
        /// </summary>
        public static int screenWidth, screenHeight;
        /// <summary>
        /// In display pixels when HD, otherwise scaled into the 1024×768 coordinate space.
        /// </summary>
        public static Rectangle titleSafeArea;
        /// <summary>
        /// The cinematic being shown. Its playing flag decides, together with Menu.Visible, whether
        /// Update and Draw handle the menu, the movie or gameplay; it is replaced by Lydia1, Lydia2
        /// or Lydia3's getCinema result when a movie starts.
        /// </summary>
        private MovieCinema LydiaCinema;
        /// <summary>
        /// A second ContentManager lets all cinematic frames be released with one Unload call
        /// without touching the main Content manager. It is recreated by LoadContent and disposed
        /// before a reset.
        /// </summary>
        private ContentManager cinemaContent;
        /// <summary>
        /// Null before selection, in trial mode, after the player cancels the selector, or after a
        /// disconnected device is dropped.
        /// </summary>
        private StorageDevice sdevice;
        /// <summary>
        /// The pad that first pressed A on the menu. After that, every input read, the sign-in
        /// check and the storage selector use only this pad.
        /// </summary>
        public static PlayerIndex playerIndex = PlayerIndex.One;
        /// <summary>
        /// Handle of the pending storage-device selector. It stays null until the first request and
        /// is replaced each time the selector is reopened.
        /// </summary>
        private IAsyncResult result;
        /// <summary>
        /// Cue of the current cinematic's music. It stays null until a movie has started music and
        /// is stopped only when the player skips.
        /// </summary>
        private Cue cinematicMusic;

        public static bool isPaused = false;

        // controller button booles
        private bool rightShoulder = false;
        /// <summary>
        /// Shared by the menu and gameplay branches. An A press that closes the menu therefore
        /// stays latched until it is released and cannot also fire field.aButton on the next frame.
        /// </summary>
        private bool aButton = false;
        private bool bButton = false;
        private bool yButton = false;
        private bool xButton = false;
        /// <summary>
        /// The D-pad flags are cleared on release before the press check, so each press of up or
        /// down reaches the field once.
        /// </summary>
        private bool dPadDown = false;
        private bool dPadUp = false;
        private bool start = false;
        private bool back = false;

        /// <summary>
        /// Set only when the third movie starts. When that movie stops, it returns the game to a
        /// freshly reset menu instead of to gameplay.
        /// </summary>
        private bool playingEnding = false;
        /// <summary>
        /// True once storage selection has settled: a device was chosen, the selector was
        /// cancelled, or the game is in trial mode. loadGame and saveGame do nothing before that,
        /// and Update stalls after the first A press until it is true.
        /// </summary>
        private bool gottenSaveResult = false;
        /// <summary>
        /// Makes the save file be read only once per reset. A field reset clears it so the save is
        /// read again.
        /// </summary>
        private bool hasLoaded = false;

        public Game1()
        {
            // The manager registers itself with the game when constructed, so it has to exist
            // before Initialize runs.
            graphics = new GraphicsDeviceManager(this);

            // Every asset name passed to Content.Load and cinemaContent.Load is relative to this
            // folder.
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // needed to get all the xbox stuff working
            GamerServicesDispatcher.WindowHandle = Window.Handle;
            // Registers gamer services in the game's service container. Update pumps the
            // dispatcher every frame, and the Guide, Gamer and sign-in calls rely on that.
            GamerServicesDispatcher.Initialize(Services);
            // base.Initialize calls LoadContent, which computes screenWidth and screenHeight. The
            // back-buffer settings below must follow it, or they would read the static defaults of
            // zero.
            base.Initialize();

            // settings
            graphics.IsFullScreen = true;

            // For example, a 480-line display gives a 1024×768 buffer, and a 720-line display uses
            // its own width and height.
            graphics.PreferredBackBufferWidth = screenWidth;
            graphics.PreferredBackBufferHeight = screenHeight;

            // Applies full-screen mode and the buffer size immediately, rather than waiting for
            // the next device reset.
            graphics.ApplyChanges();
            Window.Title = "Hypno";

            // make lydia's cinema
            LydiaCinema = new MovieCinema();
            // Update and Draw read LydiaCinema.playing every frame, so the object must exist
            // before the first Update. Starting it as not playing sends the first frames to the
            // menu or gameplay.
            LydiaCinema.playing = false;

            // These run after base.Initialize, so LoadContent has already built the field and
            // registered its textures by the time they run.
            Sound.Init();
            Menu.Init();
            StartMenu.Init();
        }

        protected override void LoadContent()
        {
            // Runs from base.Initialize and again whenever Menu.resetField is set. Each run builds
            // a new sprite batch, DrawingField and cinema ContentManager and rebuilds the map.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            device = graphics.GraphicsDevice;
            // The threshold is strict: a 480-line display stays in the 1024×768 mode, while a
            // 720-line display switches to native resolution.
            if (graphics.GraphicsDevice.DisplayMode.Height > 480) HD = true;
            // Taken in display pixels. The non-HD branch below maps it onto the fixed buffer.
            titleSafeArea = graphics.GraphicsDevice.DisplayMode.TitleSafeArea;

            if (HD)
            {
                screenWidth = graphics.GraphicsDevice.DisplayMode.Width;
                screenHeight = graphics.GraphicsDevice.DisplayMode.Height;
            }
            else
            {
                // A fixed buffer size for displays of 480 lines or fewer. The hardware scales this
                // buffer to the real display.
                screenWidth = 1024;
                screenHeight = 768;

                // The ratios of buffer size to display size, used to move the safe area into
                // buffer coordinates. On a 640×480 display both ratios are 1024/640 = 768/480 =
                // 1.6.
                float adjustedX = (float)screenWidth / (float)graphics.GraphicsDevice.DisplayMode.Width;
                float adjustedY = (float)screenHeight / (float)graphics.GraphicsDevice.DisplayMode.Height;

                // Each value is scaled and truncated. With ratios of 1.6, a safe area at (32, 24)
                // sized 576×432 becomes (51, 38) sized 921×691, because 51.2, 38.4, 921.6 and
                // 691.2 all round down.
                titleSafeArea.X = (int)(titleSafeArea.X * adjustedX);
                titleSafeArea.Y = (int)(titleSafeArea.Y * adjustedY);
                titleSafeArea.Height = (int)(titleSafeArea.Height * adjustedY);
                titleSafeArea.Width = (int)(titleSafeArea.Width * adjustedX);
            }

            // Replacing the field discards every texture, font and tile of the previous one, so
            // all registration below must run again.
            field = new DrawingField(2f, new Vector2(screenWidth, screenHeight));
            // Shares the game's services and content root, so asset names work in both managers.
            // Only the asset lifetimes differ.
            cinemaContent = new ContentManager(Services);
            cinemaContent.RootDirectory = "Content";

            // Uses the main Content manager. On a reset, Content.Load returns the assets it
            // already holds, so re-registering them with the new field is cheap.
            LoadAllContent();

            // The empty list is replaced at once by the list that BuildMap returns.
            List<MapReader> rooms = new List<MapReader>();
            rooms = BuildMap();

            // Lays tiles out in row-major order on a 220-pixel pitch with a 20-pixel margin. A
            // room flagged End closes its row after it is placed.
            int row = 0;
            int col = 0;
            int end = 0;
            foreach (MapReader room in rooms)
            {
                // A tile's top-left corner is (col*220+20, row*220+20). For example, the 12th room
                // (index 11) is the first room after a row break, so it sits at row 1, column 0,
                // which is (20, 240).
                field.addTile(new Vector2(col * 220 + 20, row * 220 + 20), room.Tile, room.Entrance);
                col++;
                // Incrementing col before the check makes end the length of the row just closed.
                // With BuildMap's list every row closes after 11 rooms, so end ends up as 11.
                if (room.End)
                {
                    row++;
                    end = col;
                    col = 0;
                }
            }

            // Every tile gets a TileInfo holding its index, the row length and the number of
            // closed rows. BuildMap's 132 rooms form 12 full rows of 11, so each call here passes
            // (i, 11, 12).
            for (int i = 0; i < rooms.Count; i++)
            {
                field.addTileInfo(i, new TileInfo(i, end, row));
            }

            // Called only after every tile and its info have been added.
            field.setBounds();
        }

        /// <summary>
        /// Registers the four attacker-to-victim kill textures and two suicide textures for one
        /// weapon. The first letter of the weapon name is capitalised in the key, and an empty name
        /// makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public void LoadKill(string kill)
        {
            // For "bat" this loads "Kills/kill_bat_m2w" under the key "killwBat-m2w". Substring(1,
            // Length-1) is everything after the first letter.
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_m2w"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-m2w");
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_w2m"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-w2m");
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_m2m"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-m2m");
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_w2w"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-w2w");
            // Suicide keys carry one letter instead of a pair: "bat" gives "suicidewBat-m" and
            // "suicidewBat-w".
            field.addTex(Content.Load<Texture2D>("Kills/suicide_" + kill + "_m"), "suicidew" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-m");
            field.addTex(Content.Load<Texture2D>("Kills/suicide_" + kill + "_w"), "suicidew" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-w");
        }

        /// <summary>
        /// Same key scheme as LoadKill but with only the four kill textures. A weapon loaded this
        /// way has no suicide keys registered.
        /// </summary>
        public void LoadExclusiveKill(string kill)
        {
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_m2w"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-m2w");
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_w2m"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-w2m");
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_m2m"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-m2m");
            field.addTex(Content.Load<Texture2D>("Kills/kill_" + kill + "_w2w"), "killw" + kill.Substring(0, 1).ToUpper() + kill.Substring(1, kill.Length - 1) + "-w2w");
        }

        public void LoadAllContent()
        {
            // Registers the main asset set through the Content manager. It runs on every
            // LoadContent and again after each cinematic, because starting a movie unloads
            // Content.
            field.addTex(Content.Load<Texture2D>("base_sprite"), "baseTexture");

            field.addTex(Content.Load<Texture2D>("dot"), "person");
            field.addTex(Content.Load<Texture2D>("buildings_1"), "buildings1");
            field.addTex(Content.Load<Texture2D>("buildings_2"), "buildings2");
            field.addTex(Content.Load<Texture2D>("buildings_3"), "buildings3");
            field.addTex(Content.Load<Texture2D>("buildings_4"), "buildings4");
            field.addTex(Content.Load<Texture2D>("whitebg"), "whitebg");
            field.addTex(Content.Load<Texture2D>("rip_brand"), "ripbrand");
            field.addTex(Content.Load<Texture2D>("arrow"), "arrow");
            field.addTex(Content.Load<Texture2D>("mission_arrow"), "missionarrow");
            field.addTex(Content.Load<Texture2D>("brand"), "brand");
            field.addTex(Content.Load<Texture2D>("a_button"), "abutton");
            field.addTex(Content.Load<Texture2D>("b_button"), "bbutton");
            field.addTex(Content.Load<Texture2D>("y_button"), "ybutton");
            field.addTex(Content.Load<Texture2D>("shoulder_right"), "rightshoulder");
            field.addTex(Content.Load<Texture2D>("triggers"), "triggers");
            field.addTex(Content.Load<Texture2D>("stick_left"), "leftstick");
            field.addTex(Content.Load<Texture2D>("stick_right"), "rightstick");
            field.addTex(Content.Load<Texture2D>("dpad"), "dpad");
            field.addTex(Content.Load<Texture2D>("no_overlay"), "no-overlay");
            field.addTex(Content.Load<Texture2D>("findweapons_overlay"), "findweapons-overlay");
            field.addTex(Content.Load<Texture2D>("newintentions_overlay"), "newintentions-overlay");
            field.addTex(Content.Load<Texture2D>("lydia_dart"), "lydiadart");

            // Interrogation textures use the same "killw…-pair" key pattern that LoadKill builds,
            // but the names are spelled out because their files do not follow the kill_ naming.
            field.addTex(Content.Load<Texture2D>("Kills/interrogation_m2m"), "killwInterrogation-m2m");
            field.addTex(Content.Load<Texture2D>("Kills/interrogation_m2w"), "killwInterrogation-m2w");
            field.addTex(Content.Load<Texture2D>("Kills/interrogation_w2w"), "killwInterrogation-w2w");
            field.addTex(Content.Load<Texture2D>("Kills/interrogation_w2m"), "killwInterrogation-w2m");
            // Weapons with suicide animations. The three LoadExclusiveKill entries below get kill
            // textures only.
            LoadKill("bottle");
            LoadKill("hands");
            LoadKill("bat");
            LoadKill("knife");
            LoadKill("stapler");
            LoadKill("broom");
            LoadKill("pistol");
            LoadExclusiveKill("knee");
            LoadExclusiveKill("armbreak");
            LoadExclusiveKill("eat");

            // Portrait keys, kept in this set so they are available outside cinematics.
            field.addTex(Content.Load<Texture2D>("Portraits/lydia"), "lydia");
            field.addTex(Content.Load<Texture2D>("Portraits/cellphone"), "cellphone");
            field.addTex(Content.Load<Texture2D>("Portraits/passerby"), "passerby");
            field.addTex(Content.Load<Texture2D>("Portraits/lydia_brand_1"), "lydia-brand-1");
            field.addTex(Content.Load<Texture2D>("Portraits/lydia_brand_2"), "lydia-brand-2");

            // Menu keys. LoadCinemaContent registers the same keys from cinemaContent, so the menu
            // can still draw while this manager is unloaded.
            field.addTex(Content.Load<Texture2D>("Menus/front"), "menufront");
            field.addTex(Content.Load<Texture2D>("Menus/front2"), "menufront2");
            field.addTex(Content.Load<Texture2D>("Menus/continue"), "menucontinue");
            field.addTex(Content.Load<Texture2D>("Menus/continue_grayed"), "menucontinue-g");
            field.addTex(Content.Load<Texture2D>("Menus/continue_selected"), "menucontinue-s");
            field.addTex(Content.Load<Texture2D>("Menus/newgame"), "menunewgame");
            field.addTex(Content.Load<Texture2D>("Menus/newgame_selected"), "menunewgame-s");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_top"), "menums-top");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_top_s"), "menums-top-s");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_l"), "menums-l");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_r"), "menums-r");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_l_s"), "menums-l-s");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_r_s"), "menums-r-s");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect"), "missionselect");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_s"), "missionselect-s");
            field.addTex(Content.Load<Texture2D>("Menus/missionselect_grayed"), "missionselect-g");
            field.addTex(Content.Load<Texture2D>("Menus/upgrade"), "upgrade");
            field.addTex(Content.Load<Texture2D>("Menus/upgrade_selected"), "upgrade-s");
            field.addTex(Content.Load<Texture2D>("Overview/overview_1"), "overview-1");
            field.addTex(Content.Load<Texture2D>("Overview/overview_2"), "overview-2");
            field.addTex(Content.Load<Texture2D>("Overview/overview_3"), "overview-3");
            field.addTex(Content.Load<Texture2D>("Overview/overview_4"), "overview-4");
            field.addTex(Content.Load<Texture2D>("Overview/overview_5"), "overview-5");
            field.addTex(Content.Load<Texture2D>("Milestones/milestones"), "milestones");
            field.addTex(Content.Load<Texture2D>("Milestones/filled_milestones"), "filled-milestones");
            field.addTex(Content.Load<Texture2D>("Milestones/locks_milestones"), "locks-milestones");
            field.addTex(Content.Load<Texture2D>("Milestones/unknown_milestones"), "unknown-milestones");
            field.addTex(Content.Load<Texture2D>("Milestones/circle"), "circle");
            field.addTex(Content.Load<Texture2D>("Milestones/progress"), "progress");
            field.addTex(Content.Load<Texture2D>("Milestones/progress_zero"), "progress-zero");
            field.addTex(Content.Load<Texture2D>("Milestones/new_milestone"), "newmilestone");
            field.addTex(Content.Load<Texture2D>("Milestones/tutorial"), "milestone-tutorial");

            // Font keys reach Menu.Draw and LydiaCinema.Draw through field.fontList, so these
            // exact strings must stay in step with LoadCinemaContent.
            field.addFont(Content.Load<SpriteFont>("Fonts/Courier New 12"), "Courier New 12");
            field.addFont(Content.Load<SpriteFont>("Fonts/Courier New 14"), "Courier New 14");
            field.addFont(Content.Load<SpriteFont>("Fonts/Courier New 20"), "Courier New 20");
            field.addFont(Content.Load<SpriteFont>("Fonts/Courier New 20b"), "Courier New 20 Bold");
            field.addFont(Content.Load<SpriteFont>("Fonts/Courier New 32b"), "Courier New 32 Bold");
        }

        public void LoadLydiaOne()
        {
            // Loads the first movie's 20 frames through cinemaContent so they can be released
            // together when the movie ends.
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_1"), "lydia-1-1");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_2"), "lydia-1-2");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_3"), "lydia-1-3");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_4"), "lydia-1-4");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_5"), "lydia-1-5");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_6"), "lydia-1-6");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_7"), "lydia-1-7");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_8"), "lydia-1-8");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_9"), "lydia-1-9");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_10"), "lydia-1-10");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_11"), "lydia-1-11");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_12"), "lydia-1-12");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_13"), "lydia-1-13");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_14"), "lydia-1-14");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_15"), "lydia-1-15");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_16"), "lydia-1-16");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_17"), "lydia-1-17");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_18"), "lydia-1-18");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_19"), "lydia-1-19");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_20"), "lydia-1-20");
            // The two trial frames are part of the first movie's set and are keyed separately from
            // the numbered frames.
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/trial_1"), "trial-1");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/trial_2"), "trial-2");
            // Content has already been unloaded and the field's memory cleared by the time this
            // runs. The menu textures, base texture and fonts must therefore be registered again
            // from cinemaContent.
            LoadCinemaContent();
        }

        public void LoadLydiaTwo()
        {
            // The second movie has 27 frames under keys "lydia-2-1" to "lydia-2-27", loaded by the
            // same pattern.
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_1"), "lydia-2-1");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_2"), "lydia-2-2");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_3"), "lydia-2-3");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_4"), "lydia-2-4");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_5"), "lydia-2-5");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_6"), "lydia-2-6");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_7"), "lydia-2-7");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_8"), "lydia-2-8");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_9"), "lydia-2-9");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_10"), "lydia-2-10");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_11"), "lydia-2-11");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_12"), "lydia-2-12");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_13"), "lydia-2-13");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_14"), "lydia-2-14");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_15"), "lydia-2-15");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_16"), "lydia-2-16");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_17"), "lydia-2-17");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_18"), "lydia-2-18");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_19"), "lydia-2-19");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_20"), "lydia-2-20");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_21"), "lydia-2-21");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_22"), "lydia-2-22");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_23"), "lydia-2-23");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_24"), "lydia-2-24");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_25"), "lydia-2-25");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_26"), "lydia-2-26");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_2_27"), "lydia-2-27");
            LoadCinemaContent();
        }

        public void LoadLydiaThree()
        {
            // The third movie reuses one frame of the first movie under that movie's key. Since
            // the field was cleared before this call, that frame has to be loaded again here.
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_1_16"), "lydia-1-16");
            // The remaining 37 frames of the third movie follow as "lydia-3-1" to "lydia-3-37".
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_1"), "lydia-3-1");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_2"), "lydia-3-2");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_3"), "lydia-3-3");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_4"), "lydia-3-4");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_5"), "lydia-3-5");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_6"), "lydia-3-6");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_7"), "lydia-3-7");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_8"), "lydia-3-8");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_9"), "lydia-3-9");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_10"), "lydia-3-10");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_11"), "lydia-3-11");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_12"), "lydia-3-12");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_13"), "lydia-3-13");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_14"), "lydia-3-14");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_15"), "lydia-3-15");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_16"), "lydia-3-16");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_17"), "lydia-3-17");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_18"), "lydia-3-18");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_19"), "lydia-3-19");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_20"), "lydia-3-20");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_21"), "lydia-3-21");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_22"), "lydia-3-22");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_23"), "lydia-3-23");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_24"), "lydia-3-24");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_25"), "lydia-3-25");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_26"), "lydia-3-26");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_27"), "lydia-3-27");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_28"), "lydia-3-28");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_29"), "lydia-3-29");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_30"), "lydia-3-30");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_31"), "lydia-3-31");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_32"), "lydia-3-32");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_33"), "lydia-3-33");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_34"), "lydia-3-34");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_35"), "lydia-3-35");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_36"), "lydia-3-36");
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/lydia_3_37"), "lydia-3-37");
            LoadCinemaContent();
        }

        public void LoadCinemaContent()
        {
            // Every key registered here uses the same string as in LoadAllContent. Menu and cinema
            // drawing then find their assets regardless of which manager currently owns them.
            field.addTex(cinemaContent.Load<Texture2D>("Cinematics/testsubtitle"), "subtitle-line");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/front"), "menufront");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/front2"), "menufront2");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/continue"), "menucontinue");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/continue_grayed"), "menucontinue-g");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/continue_selected"), "menucontinue-s");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/newgame"), "menunewgame");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/newgame_selected"), "menunewgame-s");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_top"), "menums-top");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_top_s"), "menums-top-s");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_l"), "menums-l");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_r"), "menums-r");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_l_s"), "menums-l-s");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_r_s"), "menums-r-s");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect"), "missionselect");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_s"), "missionselect-s");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/missionselect_grayed"), "missionselect-g");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/upgrade"), "upgrade");
            field.addTex(cinemaContent.Load<Texture2D>("Menus/upgrade_selected"), "upgrade-s");
            // The base texture is registered again here because the cinema path clears the field
            // before loading.
            field.addTex(cinemaContent.Load<Texture2D>("base_sprite"), "baseTexture");

            // Fonts loaded through cinemaContent are released together with the frames when the
            // cinema ends, and LoadAllContent then restores them from Content.
            field.addFont(cinemaContent.Load<SpriteFont>("Fonts/Courier New 12"), "Courier New 12");
            field.addFont(cinemaContent.Load<SpriteFont>("Fonts/Courier New 14"), "Courier New 14");
            field.addFont(cinemaContent.Load<SpriteFont>("Fonts/Courier New 20"), "Courier New 20");
            field.addFont(cinemaContent.Load<SpriteFont>("Fonts/Courier New 20b"), "Courier New 20 Bold");
            field.addFont(cinemaContent.Load<SpriteFont>("Fonts/Courier New 32b"), "Courier New 32 Bold");
        }

        protected override void UnloadContent()
        {
            // Sound.Unload is the only release step performed in this override.
            Sound.Unload();
        }

        public List<string> loadGame()
        {
            // Returns null in three cases: storage selection has not settled, or (after the
            // container opens) no save file exists. Otherwise it returns the deserialized list.
            // Update calls this only when sdevice is non-null.
            if (!gottenSaveResult) return null;
            List<string> list;
            // The container is disposed on every exit path below, whether or not the file exists.
            StorageContainer myData = sdevice.OpenContainer("SaveData");
            // The save lives in one XML file inside the "SaveData" container, the same path that
            // saveGame writes.
            string path = System.IO.Path.Combine(myData.Path, "saveData.xml");
            if (!File.Exists(path))
            {
                myData.Dispose();
                return null;
            }

            // Existence was checked just above, so the file opened here is the existing save.
            FileStream myFile = File.Open(path, FileMode.OpenOrCreate, FileAccess.Read);
            XmlSerializer serializator = new XmlSerializer(typeof(List<string>));
            try
            {
                // Expects the XML form of a List<string>, as saveGame writes it. A malformed file
                // throws from here after the finally block has closed the stream and disposed the
                // container.
                list = (List<string>)serializator.Deserialize(myFile);
            }
            finally
            {
                // Closing the stream before disposing the container releases the file before the
                // container goes away.
                myFile.Close();
                myData.Dispose();
            }

            return list;
        }

        public void saveGame()
        {
            // Does nothing until storage selection has settled. Update calls it only when a device
            // is connected and a profile is signed in on the active pad.
            if (!gottenSaveResult) return;
            StorageContainer myData = sdevice.OpenContainer("SaveData");
            string path = System.IO.Path.Combine(myData.Path, "saveData.xml");
            // FileMode.Create truncates any existing save, so each save fully replaces the
            // previous one.
            FileStream myFile = File.Open(path, FileMode.Create, FileAccess.Write);
            XmlSerializer serializator = new XmlSerializer(typeof(List<string>));
            // The list has to use the layout that Update parses on load: 17 fixed entries followed
            // by intent strings.
            serializator.Serialize(myFile, MissionControl.getSave());
            myFile.Close();
            myData.Dispose();
        }

        protected override void Update(GameTime gameTime)
        {
            // Pumped first each frame so that the Guide and Gamer state read below is current.
            GamerServicesDispatcher.Update();

            // The first A press on the menu opens the device selector once. It is not opened in
            // trial mode or while the Guide is already showing, and the null check stops a second
            // request while one is pending.
            if (Menu.hasPressedA && result == null && !Guide.IsTrialMode && !Guide.IsVisible)
            {
                result = Guide.BeginShowStorageDeviceSelector(playerIndex, null, null);
            }
            
            // Trial mode never uses storage. Marking selection as settled stops the wait below
            // from ever blocking and makes loadGame and saveGame reachable, though Update never
            // calls them without a device.
            if (Guide.IsTrialMode)
            {
                sdevice = null;
                gottenSaveResult = true;
            }
            else
            {
                if (Menu.hasPressedA && result != null)
                {
                    if (result.IsCompleted)
                    {
                        // EndShowStorageDeviceSelector is called once per request. After
                        // gottenSaveResult is set, completed results are ignored until a new
                        // request clears it.
                        if (!gottenSaveResult)
                        {
                            sdevice = Guide.EndShowStorageDeviceSelector(result);
                            gottenSaveResult = true;
                            // A cancelled selection drops any pending save, so the save branch
                            // below does not reopen the selector every frame.
                            if (sdevice == null && MissionControl.shouldSave) MissionControl.shouldSave = false;
                        }
                    }
                }
            }

            // Stalls here while the player picks a device. The return also skips base.Update, so
            // menus, movies and gameplay all freeze meanwhile.
            if (Menu.hasPressedA && !gottenSaveResult) return;

            if (Menu.resetField)
            {
                // LoadContent creates a new sprite batch and cinema manager, so the old ones are
                // disposed first. Clearing hasLoaded makes the save be read again on the next
                // frame.
                spriteBatch.Dispose();
                cinemaContent.Dispose();
                LoadContent();
                Menu.resetField = false;
                hasLoaded = false;
            }

            // Saving requires a connected device and a signed-in profile on the active pad. Each
            // missing requirement makes Update return early and try again on the next frame.
            if (MissionControl.shouldSave && !Guide.IsTrialMode)
            {
                // With no device or a disconnected one, the selector is reopened and shouldSave
                // stays set, so the save runs once a device is chosen. Cancelling instead clears
                // shouldSave through the branch above.
                if (sdevice == null || !sdevice.IsConnected)
                {
                    sdevice = null;
                    gottenSaveResult = false;
                    result = Guide.BeginShowStorageDeviceSelector(playerIndex, null, null);
                    // Rumble is cleared before each early return that hands control to the Guide.
                    Rumble.clearRumble();
                    return;
                }

                // Uses the same pad that claimed the menu. Without a profile there, one sign-in
                // pane that does not require an online profile is shown while the Guide is hidden,
                // and Update returns every frame until someone signs in.
                if (Gamer.SignedInGamers[playerIndex] != null)
                {
                    saveGame();
                }
                else
                {
                    if (!Guide.IsVisible)
                    {
                        Rumble.clearRumble();
                        Guide.ShowSignIn(1, false);
                    }
                    return;
                }
            }

            // Cleared unconditionally once the checks above pass. This covers a completed save,
            // trial mode (where a requested save is dropped) and frames with no save request.
            MissionControl.shouldSave = false;

            // Runs once after the first A press, and again after each field reset. The device
            // check here also waits for the Guide to close and is skipped in trial mode, where
            // sdevice stays null and a new game starts.
            if (Menu.hasPressedA && !hasLoaded)
            {
                if ((sdevice == null || !sdevice.IsConnected) && !Guide.IsVisible && !Guide.IsTrialMode)
                {
                    sdevice = null;
                    gottenSaveResult = false;
                    result = Guide.BeginShowStorageDeviceSelector(playerIndex, null, null);
                    Rumble.clearRumble();
                    return;
                }
                
                // A null list stands for no usable save, and it starts a new game below.
                List<string> list = null;
                if (sdevice != null)
                {
                    if (Gamer.SignedInGamers[playerIndex] != null)
                    {
                        try
                        {
                            // Any exception from reading or deserializing is swallowed, so a save
                            // that cannot be read behaves like having no save at all.
                            list = loadGame();
                        }
                        catch { }
                    }
                    else
                    {
                        if (!Guide.IsVisible)
                        {
                            Rumble.clearRumble();
                            Guide.ShowSignIn(1, false);
                        }
                        // Returning before hasLoaded is set makes the load retry every frame until
                        // a profile signs in on the active pad.
                        return;
                    }
                }
                // Set before parsing, so the parse runs only once even though it may take many
                // statements.
                hasLoaded = true;
                if (list == null)
                {
                    // A new game starts at mission 0 with Continue disabled and the menu selection
                    // at index 1.
                    Menu.setCurMission(0);
                    Menu.canContinue = false;
                    Menu.selected = 1;
                }
                else
                {
                    // Entries are consumed from the front in a fixed order: mission, four stat
                    // values, four progress floats, deaths, suicides and six booleans, which makes
                    // 17 in all. For example, a list starting "3","12" sets mission 3 and
                    // depravity 12, and anything after the 17th entry is an intent.
                    Menu.canContinue = true;
                    Menu.setCurMission(int.Parse(list[0]));
                    MissionControl.latestMission = int.Parse(list[0]);
                    list.RemoveAt(0);
                    Player.depravity = int.Parse(list[0]);
                    list.RemoveAt(0);
                    Player.hatred = int.Parse(list[0]);
                    list.RemoveAt(0);
                    Player.rage = int.Parse(list[0]);
                    list.RemoveAt(0);
                    Player.anguish = int.Parse(list[0]);
                    list.RemoveAt(0);
                    // Menu.USA is passed as the format provider, so decimal progress values are
                    // read with a fixed separator regardless of the console's culture.
                    Advancement.depravityProgress = float.Parse(list[0], Menu.USA);
                    list.RemoveAt(0);
                    Advancement.hatredProgress = float.Parse(list[0], Menu.USA);
                    list.RemoveAt(0);
                    Advancement.rageProgress = float.Parse(list[0], Menu.USA);
                    list.RemoveAt(0);
                    Advancement.anguishProgress = float.Parse(list[0], Menu.USA);
                    list.RemoveAt(0);
                    Advancement.totalDeaths = int.Parse(list[0]); 
                    list.RemoveAt(0);
                    Advancement.totalSuicides = int.Parse(list[0]);
                    list.RemoveAt(0);
                    // A new list replaces any previous one, then exactly six flags are read in
                    // saved order.
                    Advancement.cowardWeapons = new List<bool>();
                    Advancement.cowardWeapons.Add(bool.Parse(list[0]));
                    list.RemoveAt(0);
                    Advancement.cowardWeapons.Add(bool.Parse(list[0]));
                    list.RemoveAt(0);
                    Advancement.cowardWeapons.Add(bool.Parse(list[0]));
                    list.RemoveAt(0);
                    Advancement.cowardWeapons.Add(bool.Parse(list[0]));
                    list.RemoveAt(0);
                    Advancement.cowardWeapons.Add(bool.Parse(list[0]));
                    list.RemoveAt(0);
                    Advancement.cowardWeapons.Add(bool.Parse(list[0]));
                    list.RemoveAt(0);
                    // What is left are intent strings, handed to the player character one by one.
                    // The special entry "distraction" is not an intent; it only marks that mission
                    // step as done.
                    foreach (string intent in list)
                    {
                        if (intent != "distraction")
                            field.character.addIntentFromString(intent, null);
                        else
                        {
                            MissionControl.completedDistraction = true;
                        }
                    }
                    // Called once, after every intent and the distraction flag have been restored.
                    Menu.checkDistraction();
                }
            }

            // The keyboard Escape key exits at any time after the storage and save handling above.
            if (Keyboard.GetState().IsKeyDown(Keys.Escape)) this.Exit();

            if (Menu.playIntro)
            {
                // Queues the first movie. The playMovie handling just below loads it in this same
                // frame.
                field.playMovie = 1;
                Menu.playIntro = false;
            }

            if (field.playMovie > 0)
            {
                // Each movie start unloads the main content, clears the field, loads that movie's
                // frames plus the menu set through cinemaContent, fetches its cinema and starts
                // its music. In trial mode the first movie plays without music, and cinematicMusic
                // keeps its previous value.
                if (field.playMovie == 1)
                {
                    this.Content.Unload();
                    field.clearMemory();
                    LoadLydiaOne();
                    LydiaCinema = Lydia1.getCinema();
                    if (!Guide.IsTrialMode) cinematicMusic = Sound.Play("lydia_intro");
                }
                if (field.playMovie == 2)
                {
                    this.Content.Unload();
                    field.clearMemory();
                    LoadLydiaTwo();
                    LydiaCinema = Lydia2.getCinema();
                    cinematicMusic = Sound.Play("lydia_middle");
                }
                if (field.playMovie == 3)
                {
                    this.Content.Unload();
                    field.clearMemory();
                    LoadLydiaThree();
                    // The third movie uses the "lydia_ending" cue and sets playingEnding, so its
                    // end returns to the menu.
                    LydiaCinema = Lydia3.getCinema();
                    cinematicMusic = Sound.Play("lydia_ending");
                    playingEnding = true;
                }
                // Reset so that each movie's assets are loaded only once per request.
                field.playMovie = 0;
            }

            // The menu takes priority. A cinematic updates only while the menu is hidden, and Draw
            // follows the same order.
            if (Menu.Visible)
            {
                if (!Menu.hasPressedA)
                {
                    // Before the first A press, any of the four pads may claim play. They are
                    // checked in order from One to Four, so if several press A on the same frame
                    // the last one checked wins.
                    if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed)
                    {
                        // Latching A here keeps the claiming press from also triggering
                        // Menu.aButton on the next frame.
                        aButton = true;
                        playerIndex = PlayerIndex.One;
                        Menu.hasPressedA = true;
                    }
                    if (GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed)
                    {
                        aButton = true;
                        playerIndex = PlayerIndex.Two;
                        Menu.hasPressedA = true;
                    }
                    if (GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed)
                    {
                        aButton = true;
                        playerIndex = PlayerIndex.Three;
                        Menu.hasPressedA = true;
                    }
                    if (GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed)
                    {
                        aButton = true;
                        playerIndex = PlayerIndex.Four;
                        Menu.hasPressedA = true;
                    }
                }
                else
                {
                    if (GamePad.GetState(playerIndex).ThumbSticks.Left.X != 0 || GamePad.GetState(playerIndex).ThumbSticks.Left.Y != 0)
                    {
                        // Both stick axes are negated before they reach the menu. Gameplay passes
                        // the stick values unchanged.
                        Menu.moveSelected(-GamePad.GetState(playerIndex).ThumbSticks.Left.X, -GamePad.GetState(playerIndex).ThumbSticks.Left.Y);
                    }
                    if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed)
                    {
                        // Menu actions fire once per press and re-arm only when the button reads
                        // Released.
                        if (!aButton)
                        {
                            aButton = true;
                            Menu.aButton();
                        }
                    }
                    if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Released) aButton = false;
                    if (GamePad.GetState(playerIndex).Buttons.B == ButtonState.Pressed)
                    {
                        if (!bButton)
                        {
                            bButton = true;
                            Menu.bButton();
                        }
                    }
                    if (GamePad.GetState(playerIndex).Buttons.B == ButtonState.Released) bButton = false;
                }

                Menu.Update(gameTime);
            }
            else if (LydiaCinema.playing)
            {
                // The cinematic advances every frame. Start skips it at any point, and the music
                // is stopped only if a cue was started.
                LydiaCinema.Update(gameTime);
                if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed)
                {
                    LydiaCinema.playing = false;
                    if (cinematicMusic != null) Sound.Stop(cinematicMusic);
                }
                // Reached in the frame the movie finishes or is skipped. The cinema assets are
                // released and the main set is reloaded into the cleared field.
                if (!LydiaCinema.playing)
                {
                    cinemaContent.Unload();
                    field.clearMemory();
                    LoadAllContent();

                    if (playingEnding)
                    {
                        // After the ending movie, the menu is shown again and reset instead of
                        // resuming gameplay.
                        playingEnding = false;
                        Menu.Visible = true;
                        Menu.reset();
                    }
                }
            }

            // The && operators bind tighter than ||, so gameplay updates whenever no cinematic is
            // playing and the menu is either hidden or fading out. Gameplay therefore keeps
            // running underneath the menu's fade-out.
            if (!LydiaCinema.playing && !Menu.Visible || !LydiaCinema.playing && Menu.startFadeOut)
            {
                // Milliseconds is only the millisecond component of the frame time. A 60 fps frame
                // gives 16, and a frame of one second or longer wraps back into the range 0 to
                // 999.
                float elapsed = gameTime.ElapsedGameTime.Milliseconds;

                // Mission logic updates before this frame's input is applied and before
                // field.update.
                MissionControl.Update(field, gameTime);

                if (GamePad.GetState(playerIndex).Triggers.Left > 0)
                {
                    // Trigger pressure is an analog value from 0 to 1 and is forwarded only while
                    // above zero.
                    field.triggers("left", GamePad.GetState(playerIndex).Triggers.Left);
                }

                if (GamePad.GetState(playerIndex).Triggers.Right > 0)
                {
                    field.triggers("right", GamePad.GetState(playerIndex).Triggers.Right);
                }

                if (GamePad.GetState(playerIndex).ThumbSticks.Right.X != 0 || GamePad.GetState(playerIndex).ThumbSticks.Right.Y != 0)
                {
                    // Stick deflection, each axis from -1 to 1, is forwarded together with the
                    // frame time only while the stick is off centre.
                    field.rightStickMoved(new Vector2(GamePad.GetState(playerIndex).ThumbSticks.Right.X, GamePad.GetState(playerIndex).ThumbSticks.Right.Y), elapsed);
                }

                if (GamePad.GetState(playerIndex).ThumbSticks.Left.X != 0 || GamePad.GetState(playerIndex).ThumbSticks.Left.Y != 0)
                {
                    field.leftStickMoved(new Vector2(GamePad.GetState(playerIndex).ThumbSticks.Left.X, GamePad.GetState(playerIndex).ThumbSticks.Left.Y), elapsed);
                }

                if (GamePad.GetState(playerIndex).Buttons.RightShoulder == ButtonState.Pressed)
                {
                    // Camera switching is edge-triggered, so holding the shoulder button switches
                    // once.
                    if (!rightShoulder)
                    {
                        rightShoulder = true;
                        field.switchCameraState();
                    }
                }
                if (GamePad.GetState(playerIndex).Buttons.RightShoulder == ButtonState.Released)
                {
                    rightShoulder = false;
                }

                if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed)
                {
                    // Start and Back, like A, Y and X below, each fire once per press and re-arm
                    // on release.
                    if (!start)
                    {
                        start = true;
                        field.startButton();
                    }
                }
                if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Released) start = false;

                if (GamePad.GetState(playerIndex).Buttons.Back == ButtonState.Pressed)
                {
                    if (!back)
                    {
                        back = true;
                        field.backButton();
                    }
                }
                if (GamePad.GetState(playerIndex).Buttons.Back == ButtonState.Released) back = false;

                if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed)
                {
                    if (!aButton)
                    {
                        aButton = true;
                        field.aButton();
                    }
                }
                if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Released) aButton = false;

                if (GamePad.GetState(playerIndex).Buttons.B == ButtonState.Pressed)
                {
                    if (!bButton)
                    {
                        bButton = true;
                        // B reports both edges: true once when pressed, and false on every frame
                        // it reads Released.
                        field.bButton(true);
                    }
                }
                if (GamePad.GetState(playerIndex).Buttons.B == ButtonState.Released)
                {
                    bButton = false;
                    field.bButton(false);
                }

                if (GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Pressed)
                {
                    if (!yButton)
                    {
                        yButton = true;
                        field.yButton();
                    }
                }
                if (GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Released) yButton = false;

                if (GamePad.GetState(playerIndex).Buttons.X == ButtonState.Pressed)
                {
                    if (!xButton)
                    {
                        xButton = true;
                        field.xButton();
                    }
                }
                if (GamePad.GetState(playerIndex).Buttons.X == ButtonState.Released) xButton = false;

                if (GamePad.GetState(playerIndex).DPad.Up == ButtonState.Released)
                {
                    // Only up and down are forwarded. Left and right on the D-pad have no handling
                    // here.
                    dPadUp = false;
                }
                if (GamePad.GetState(playerIndex).DPad.Down == ButtonState.Released)
                {
                    dPadDown = false;
                }
                if (GamePad.GetState(playerIndex).DPad.Up == ButtonState.Pressed)
                {
                    if (!dPadUp)
                    {
                        dPadUp = true;
                        field.dPad("up");
                    }
                }
                if (GamePad.GetState(playerIndex).DPad.Down == ButtonState.Pressed)
                {
                    if (!dPadDown)
                    {
                        dPadDown = true;
                        field.dPad("down");
                    }
                }

                // The field updates after every input callback for this frame has run.
                field.update(gameTime);
            }
            // Skipped by every early return above, so components update only on frames that get
            // this far.
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // White is the background behind the field, the menu and cinematics alike.
            GraphicsDevice.Clear(Color.White);

            // Uses the same condition as Update, so the field is drawn under the menu while the
            // menu fades out.
            if (!LydiaCinema.playing && !Menu.Visible || !LydiaCinema.playing && Menu.startFadeOut)
            {
                // The field is given the sprite batch and draws itself. The menu and cinema
                // branches below open their own Begin and End pairs.
                field.drawStack(spriteBatch, gameTime);
            }

            if (Menu.Visible)
            {
                // NonPremultiplied blending treats texture alpha as straight, non-premultiplied
                // values.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // The menu draws from field.tex and field.fontList, which is why cinematic loading
                // re-registers the menu keys.
                Menu.Draw(spriteBatch, field.tex, field.fontList);
                spriteBatch.End();
            }
            else if (LydiaCinema.playing)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // The cinema draws from the same texture and font tables, where its frames were
                // registered under keys such as "lydia-1-1".
                LydiaCinema.Draw(spriteBatch, field.tex, field.fontList);
                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        private List<MapReader> BuildMap()
        {
            // Returns 132 rooms in row-major order. Each entry gives a building name, an End flag
            // and an entrance number from 1 to 4. Every 11th entry has End set, so the grid comes
            // out as 12 rows of 11, and a room's index equals row*11 + column.
            List<MapReader> readers = new List<MapReader>();
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("gun store", false, 2));
            readers.Add(new MapReader("grocery store", false, 3));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("shopping mall", false, 4));

            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("bar", false, 1));
            readers.Add(new MapReader("sports store", false, 2));
            readers.Add(new MapReader("liquor store", false, 4));
            readers.Add(new MapReader("apartments", false, 2));

            // The first End entry is the 11th room and closes row 0.
            readers.Add(new MapReader("movie theater", true, 1));
            readers.Add(new MapReader("restaurant", false, 1));
            readers.Add(new MapReader("liquor store", false, 4));
            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("movie theater", false, 2));

            readers.Add(new MapReader("bar", false, 3));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("shopping mall", false, 2));
            readers.Add(new MapReader("restaurant", false, 1));
            readers.Add(new MapReader("apartments", false, 4));

            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("apartments", true, 4));
            readers.Add(new MapReader("shopping mall", false, 4));
            readers.Add(new MapReader("office store", false, 2));
            readers.Add(new MapReader("offices", false, 2));
            
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("sports store", false, 1));
            readers.Add(new MapReader("offices", false, 4));
            readers.Add(new MapReader("grocery store", false, 2));
            readers.Add(new MapReader("apartments", false, 2));

            readers.Add(new MapReader("gun store", false, 1));
            readers.Add(new MapReader("office store", false, 4));
            readers.Add(new MapReader("apartments", true, 2));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("gun store", false, 2));

            readers.Add(new MapReader("asylum", false, 4));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("grocery store", false, 2));
            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("offices", false, 4));

            readers.Add(new MapReader("sports store", false, 1));
            readers.Add(new MapReader("offices", false, 1));
            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("grocery store", true, 1));
            readers.Add(new MapReader("bar", false, 1));

            readers.Add(new MapReader("liquor store", false, 4));
            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("movie theather", false, 2));
            readers.Add(new MapReader("shopping mall", false, 4));
            readers.Add(new MapReader("apartments", false, 1));

            readers.Add(new MapReader("apartments", false, 2));
            readers.Add(new MapReader("offices", false, 1));
            readers.Add(new MapReader("grocery store", false, 4));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("movie theater", true, 3));

            readers.Add(new MapReader("shopping mall", false, 4));
            readers.Add(new MapReader("sports store", false, 4));
            readers.Add(new MapReader("offices", false, 2));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("bar", false, 2));

            readers.Add(new MapReader("offices", false, 4));
            readers.Add(new MapReader("shopping mall", false, 1));
            readers.Add(new MapReader("bar", false, 4));
            readers.Add(new MapReader("gun store", false, 3));
            readers.Add(new MapReader("office store", false, 2));

            readers.Add(new MapReader("gun store", true, 1));
            readers.Add(new MapReader("bar", false, 4));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("gun store", false, 4));
            readers.Add(new MapReader("grocery store", false, 3));

            readers.Add(new MapReader("offices", false, 3));
            readers.Add(new MapReader("offices", false, 2));
            readers.Add(new MapReader("research lab", false, 1));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("sports store", false, 2));

            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("sports store", true, 1));
            readers.Add(new MapReader("restaurant", false, 1));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("liquor store", false, 2));

            readers.Add(new MapReader("apartments", false, 2));
            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("offices", false, 1));
            readers.Add(new MapReader("restaurant", false, 4));
            readers.Add(new MapReader("shopping mall", false, 2));

            readers.Add(new MapReader("offices", false, 4));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("restaurant", true, 4));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("apartments", false, 3));

            readers.Add(new MapReader("shopping mall", false, 2));
            readers.Add(new MapReader("sports store", false, 4));
            readers.Add(new MapReader("offices", false, 3));
            readers.Add(new MapReader("apartments", false, 2));
            readers.Add(new MapReader("apartments", false, 1));

            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("bar", false, 4));
            readers.Add(new MapReader("office store", false, 4));
            readers.Add(new MapReader("cell station", true, 1));
            readers.Add(new MapReader("bar", false, 3));

            readers.Add(new MapReader("restaurant", false, 1));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("apartments", false, 2));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("shipping depot", false, 2));

            readers.Add(new MapReader("restaurant", false, 2));
            readers.Add(new MapReader("liquor store", false, 1));
            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("movie theater", true, 2));

            readers.Add(new MapReader("shipping depot", false, 2));
            readers.Add(new MapReader("apartments", false, 4));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("office store", false, 3));
            readers.Add(new MapReader("apartments", false, 3));

            readers.Add(new MapReader("offices", false, 1));
            readers.Add(new MapReader("apartments", false, 2));
            readers.Add(new MapReader("apartments", false, 2));
            readers.Add(new MapReader("offices", false, 4));
            readers.Add(new MapReader("shopping mall", false, 3));

            readers.Add(new MapReader("liquor store", true, 4));
            readers.Add(new MapReader("restaurant", false, 2));
            readers.Add(new MapReader("apartments", false, 2));
            readers.Add(new MapReader("office store", false, 1));
            readers.Add(new MapReader("apartments", false, 4));

            readers.Add(new MapReader("offices", false, 3));
            readers.Add(new MapReader("apartments", false, 1));
            readers.Add(new MapReader("grocery store", false, 2));
            readers.Add(new MapReader("apartments", false, 3));
            readers.Add(new MapReader("gun store", false, 2));

            readers.Add(new MapReader("apartments", false, 4));
            // The last room closes row 11. Rooms added after the final End entry would still be
            // placed, but they would not be counted in the row total passed to TileInfo.
            readers.Add(new MapReader("apartments", true, 1));

            return readers;
        }
    }
}
