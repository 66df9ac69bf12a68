// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices (sign-in, the system guide and the
// marketplace), which MonoGame does not have. Nobody is signed in, the guide is never shown, the
// title is an unpaid trial and the marketplace does nothing. The storage selector completes at
// once with the file system as the device.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamer
    {
        public GamerPrivileges Privileges
        {
            get { return new GamerPrivileges(); }
        }
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// Nobody is signed in on any controller.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public static class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public static class Guide
    {
        static bool isTrialMode = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The title is not bought. Only a test may say otherwise.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new SelectorResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        class SelectorResult : IAsyncResult
        {
            readonly object state;
            readonly ManualResetEvent waitHandle = new ManualResetEvent(true);

            public SelectorResult(object state)
            {
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return waitHandle; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
