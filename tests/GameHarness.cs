using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hypno.Tests
{
    // SDL game controller buttons, in SDL's order.
    public enum Pad { A, B, X, Y, Back, Guide, Start, LeftStick, RightStick, LeftShoulder, RightShoulder, DPadUp, DPadDown, DPadLeft, DPadRight }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameHarness> { }

    // One Game1 for the whole run, on its own thread, under a private Xvfb with a window manager,
    // silent OpenAL, and a virtual SDL game controller as the pad. Each step() is one Update and
    // one Draw of exactly 1/60 s of game time.
    public class GameHarness : IDisposable
    {
        const string sdl = "libSDL2-2.0.so.0";
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        [StructLayout(LayoutKind.Sequential)]
        struct Desc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor, product, padding;
            public uint buttonMask, axisMask;
            public IntPtr name, userdata, update, setPlayerIndex, rumble, rumbleTriggers, setLED, sendEffect;
        }
        [DllImport(sdl)] static extern int SDL_JoystickAttachVirtualEx(ref Desc d);
        [DllImport(sdl)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joy, int button, byte down);
        [DllImport(sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joy, int axis, short value);
        [DllImport(sdl)] static extern void SDL_JoystickUpdate();
        [DllImport(sdl)] static extern void SDL_ShowWindow(IntPtr window);
        [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);

        public Game1 game;
        public int frames;
        GameTime time = new GameTime();
        IntPtr joy;
        object platform;
        Action pump;
        Action<GameTime> update, draw;
        Action newGameMilestones;
        Process xvfb, wm;
        Shot shot;
        readonly BlockingCollection<Action> jobs = new BlockingCollection<Action>();
        readonly Thread thread;

        public GameHarness()
        {
            // -displayfd 1 makes Xvfb pick a free display and write its number to stdout. The
            // first line is that number, and it must be read before DISPLAY is set for SDL and the
            // window manager.
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1280x720x24 -nolisten tcp") { RedirectStandardOutput = true });
            string display = ":" + xvfb.StandardOutput.ReadLine();
            env("DISPLAY", display);
            env("ALSOFT_DRIVERS", "null"); // OpenAL Soft's silent backend: no sound device needed
            env("XDG_DATA_HOME", System.IO.Directory.CreateTempSubdirectory("hypno-tests").FullName); // saves go here, not to the user's
            wm = Process.Start("matchbox-window-manager", "-use_titlebar no");
            AppDomain.CurrentDomain.ProcessExit += (o, e) => stopX();
            Thread.Sleep(500);

            // A 16 MiB stack. Jobs run one at a time, in the order added, until CompleteAdding
            // ends the loop.
            thread = new Thread(() => { foreach (Action job in jobs.GetConsumingEnumerable()) job(); }, 16 << 20);
            thread.IsBackground = true;
            thread.Start();
            // A constructor that throws is never disposed, so the X processes are killed here
            // before the exception goes on.
            try { start(); }
            catch { stopX(); throw; }
        }

        void start()
        {
            run(() =>
            {
                game = new Game1();
                game.RunOneFrame(); // Initialize, LoadContent and a first frame with no pad
                // The snapshot is taken after the first frame, so it holds the statics as a fresh
                // game has them.
                newGameMilestones = statics(typeof(Advancement), typeof(Player));
                time = get<GameTime>(game, "_gameTime");
                // A separate GameTime with the game's values, so the harness's clock is not the
                // game's own object.
                time = new GameTime(time.TotalGameTime, time.ElapsedGameTime);
                SDL_ShowWindow(game.Window.Handle);
                // Six axes: two sticks and two triggers. Fifteen buttons, one for each Pad value,
                // so (int)Pad is the SDL button index.
                Desc d = new Desc { version = 1, type = 1, naxes = 6, nbuttons = 15 };
                // AttachVirtualEx returns the new device index, or -1 on failure; the null handle
                // check below catches either failure.
                joy = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref d));
                if (joy == IntPtr.Zero) throw new InvalidOperationException("SDL could not attach a virtual pad");
                platform = get<object>(game, "Platform");
                // Private members bound once, so one frame can be driven at a time with a chosen
                // GameTime instead of through Run.
                pump = (Action)Delegate.CreateDelegate(typeof(Action), platform, platform.GetType().GetMethod("SdlRunLoop", all));
                update = (Action<GameTime>)Delegate.CreateDelegate(typeof(Action<GameTime>), game, typeof(Game).GetMethod("DoUpdate", all));
                draw = (Action<GameTime>)Delegate.CreateDelegate(typeof(Action<GameTime>), game, typeof(Game).GetMethod("DoDraw", all));
                game.Components.Add(shot = new Shot(game));
                pump();
            });
        }

        // Puts back the statics of these types as they are now, collections as copies.
        // (A type initializer can't be run again: invoking it only makes sure it has run.)
        public static Action statics(params Type[] types)
        {
            // Const and readonly fields are skipped because they can't be set again.
            var saved = new List<(FieldInfo f, object v)>();
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                    if (!f.IsLiteral && !f.IsInitOnly) saved.Add((f, f.GetValue(null)));
            // A collection is copied through its type's constructor that takes a collection, so
            // each restore hands out a fresh copy and later changes never reach the snapshot. Only
            // the collection is copied; its elements are shared.
            return () => saved.ForEach(s => s.f.SetValue(null, s.v is System.Collections.ICollection ? Activator.CreateInstance(s.v.GetType(), s.v) : s.v));
        }

        // For native code (SDL, OpenAL) and for child processes.
        static void env(string name, string value)
        {
            // Native code such as SDL and OpenAL reads the process environment through getenv,
            // which the managed setter below does not change.
            setenv(name, value, 1);
            // The managed copy is what Process.Start hands to child processes.
            Environment.SetEnvironmentVariable(name, value);
        }

        // Runs code on the game's thread (GL and SDL calls must stay there); exceptions come back as they were.
        public T run<T>(Func<T> f)
        {
            // The task is created unstarted and runs on the game thread. GetResult blocks the
            // caller and rethrows the job's own exception, not an AggregateException. A job must
            // never call run itself: the game thread would wait on its own queue forever.
            var task = new Task<T>(f);
            jobs.Add(() => task.RunSynchronously());
            return task.GetAwaiter().GetResult();
        }

        public void run(Action a) { run(() => { a(); return 0; }); }

        // n frames. skipDraws: only the last is drawn (as XNA does when running slowly); much faster,
        // since drawing a 1280x720 frame in software GL takes 30-45 ms.
        public void step(int n = 1, bool skipDraws = false)
        {
            run(() =>
            {
                for (int i = 0; i < n; i++)
                {
                    // Order matters. SDL_JoystickUpdate applies the virtual axes and buttons set
                    // since the last frame, then the event pump turns them into pad state before
                    // Update reads it.
                    SDL_JoystickUpdate();
                    pump();
                    // Game time advances by exactly TargetElapsedTime, whatever the wall clock
                    // did. At 1/60 s, 60 steps add one second.
                    time = new GameTime(time.TotalGameTime + game.TargetElapsedTime, game.TargetElapsedTime);
                    update(time);
                    if (!skipDraws || i == n - 1) draw(time);
                    frames++;
                }
            });
        }

        // Steps until cond() holds (checked before each frame); false if max frames pass first.
        public bool stepUntil(Func<bool> cond, int max = 600)
        {
            // The condition is checked before each frame and once more after the last, so max 0
            // only checks it. The default of 600 is 10 s of game time.
            for (int i = 0; i < max; i++)
            {
                if (cond()) return true;
                step();
            }
            return cond();
        }

        // Quits to the main menu the way the pause menu does (Menu.reset: a new field), then starts
        // mission n as the menu does, and steps until it is in play. Milestones and their progress
        // are those of a new game without a save: none earned, no deaths counted.
        public Mission startMission(int n)
        {
            // Nothing held carries over into the new mission.
            foreach (Pad b in Enum.GetValues(typeof(Pad))) release(b);
            leftStick(0, 0); rightStick(0, 0); triggers(0, 0);
            run(() =>
            {
                StartMenu.Visible = StartMenu.showOverview = StartMenu.showMilestones = false;
                set(typeof(StartMenu), "fadingOut", false);
                newGameMilestones();
                StartMenu.firstTime = false;
                StartMenu.justUnlocked = Vector2.Zero;
                StartMenu.justUnlockedTimer = 0;
                StartMenu.selectedMilestone = new Vector2(1, 1);
                Menu.Visible = true;
                Menu.hasPressedA = true;
                Menu.reset();
                MissionControl.Initialize(n);
                Menu.Visible = false;
            });
            // The mission gets at most 10 frames to become current.
            Assert.True(stepUntil(() => MissionControl.curMissions.Count > 0 && MissionControl.curMissions[0].myIndex == n, 10));
            return MissionControl.curMissions[0];
        }

        public void press(Pad b) { run(() => SDL_JoystickSetVirtualButton(joy, (int)b, 1)); }
        public void release(Pad b) { run(() => SDL_JoystickSetVirtualButton(joy, (int)b, 0)); }
        /// <summary>
        /// The press is seen for one frame and the release on the next, so the game sees both
        /// edges.
        /// </summary>
        public void tap(Pad b) { press(b); step(); release(b); step(); }

        // XNA convention: x right, y up, -1..1; triggers 0..1.
        public void leftStick(float x, float y) { axis(0, x); axis(1, -y); }
        public void rightStick(float x, float y) { axis(2, x); axis(3, -y); }
        /// <summary>
        /// 0 maps to -1, 0.5 to 0 and 1 to 1.
        /// </summary>
        public void triggers(float left, float right) { axis(4, left * 2 - 1); axis(5, right * 2 - 1); } // SDL: -1 is a released trigger
        /// <summary>
        /// Scales -1..1 to a short: 1 gives 32767, -1 gives -32767, and values past ±1 are clamped.
        /// </summary>
        void axis(int a, float v) { run(() => SDL_JoystickSetVirtualAxis(joy, a, (short)Math.Clamp(v * 32767, -32768, 32767))); }

        public void key(Keys k, bool down)
        {
            // Removing first keeps the key from ever being listed twice.
            run(() => { var keys = get<List<Keys>>(platform, "_keys"); keys.Remove(k); if (down) keys.Add(k); });
        }

        // The back buffer of the next frame drawn (1 step), row-major, screen-sized.
        public Color[] screenshot()
        {
            // want must be set before the step that draws; Shot clears it after copying.
            shot.want = true;
            step();
            return shot.data;
        }

        public T get<T>(string name) { return get<T>(game, name); }

        // Brands n passers-by as the player does, to kill themselves with the weapon (no cowards: their deaths earn a milestone).
        public List<Person> brandToDie(int n, string weapon)
        {
            return run(() =>
            {
                var people = get<DrawingField>("field").grid.SelectMany(t => t.getPop()).Where(p => p.alive && !p.branded && !p.indoors && p.trait != "Coward").Take(n).ToList();
                foreach (Person p in people)
                    p.brand(new List<string> { "kill self " + weapon }, new List<string> { "kill self#0" }, true);
                return people;
            });
        }

        // The centre colour of a loaded picture (placeholders are flat colours).
        public Color texColor(string name)
        {
            return run(() =>
            {
                Texture2D t = get<DrawingField>("field").tex.getTex(name);
                Color[] px = new Color[t.Width * t.Height];
                t.GetData(px);
                // The centre pixel. For a 64x32 texture that is 16 * 64 + 32 = 1056.
                return px[t.Height / 2 * t.Width + t.Width / 2];
            });
        }

        /// <summary>
        /// The sum of the RGB differences must be under 12; alpha is ignored.
        /// </summary>
        public static bool near(Color a, Color b) { return Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B) < 12; }

        // A field or property, private or not, of an object (or of a type, for statics).
        public static T get<T>(object o, string name) { return (T)member(o, name, false, null); }
        public static void set(object o, string name, object value) { member(o, name, true, value); }

        static object member(object o, string name, bool write, object value)
        {
            // A Type means its statics, read with a null target.
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            // Each base type is searched with DeclaredOnly, since private members of a base type
            // are not found through the derived type. At each level a field wins over a property.
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, all | BindingFlags.DeclaredOnly);
                // When writing, the value is read back and returned.
                if (f != null) { if (write) f.SetValue(target, value); return f.GetValue(target); }
                PropertyInfo p = t.GetProperty(name, all | BindingFlags.DeclaredOnly);
                if (p != null) { if (write) p.SetValue(target, value); return p.GetValue(target); }
            }
            throw new MissingMemberException(o.ToString(), name);
        }

        class Shot : DrawableGameComponent
        {
            public bool want;
            public Color[] data;
            /// <summary>
            /// The highest DrawOrder puts it after every other component.
            /// </summary>
            public Shot(Game g) : base(g) { DrawOrder = int.MaxValue; }
            public override void Draw(GameTime gameTime)
            {
                // Copies one frame per request; want is cleared after the copy.
                if (!want) return;
                var pp = GraphicsDevice.PresentationParameters;
                data = new Color[pp.BackBufferWidth * pp.BackBufferHeight];
                GraphicsDevice.GetBackBufferData(data);
                want = false;
            }
        }

        public void Dispose()
        {
            try { run(() => game.Dispose()); }
            finally
            {
                // Ends the consuming loop; the join waits at most 5 s.
                jobs.CompleteAdding();
                thread.Join(5000);
                stopX();
            }
        }

        void stopX()
        {
            // Errors are ignored, such as a process already gone when this runs a second time at
            // exit.
            foreach (Process p in new[] { wm, xvfb }) { try { p.Kill(); p.WaitForExit(2000); } catch { } }
        }
    }
}
