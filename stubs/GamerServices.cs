// Stand-in for the Xbox 360 gamer services of XNA 3.1 (Microsoft.Xna.Framework.GamerServices),
// which MonoGame does not have. It keeps the game's trial check in force: IsTrialMode answers
// true, the marketplace sells nothing, and only a test's own call may set SimulateTrialMode.
// The local player counts as signed in, and the storage device selector completes at once.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static bool IsVisible { get { return false; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        public static void ShowMarketplace(PlayerIndex player) { }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return new CompletedResult(state);
        }

        public static Storage.StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new Storage.StorageDevice();
        }

        private class CompletedResult : IAsyncResult
        {
            private readonly object state;
            public CompletedResult(object state) { this.state = state; }
            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class SignedInGamer
    {
        public PlayerIndex PlayerIndex;
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return new SignedInGamer { PlayerIndex = index }; }
        }
    }

    public static class GamerServicesDispatcher
    {
        public static IntPtr WindowHandle;

        public static void Initialize(IServiceProvider services) { }

        public static void Update() { }
    }
}
