// Stands in for XNA 3.1 on a machine without it: gamer services. There is no marketplace here,
// so the game is in trial mode (unpaid); only a test's own call sets IsTrialMode false.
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

    public static class Guide
    {
        public static bool IsTrialMode = true;

        // The machine has one storage device, so the selector chooses it at once.
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            SelectorResult result = new SelectorResult();
            result.AsyncState = state;
            result.device = new StorageDevice();
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((SelectorResult)result).device;
        }

        class SelectorResult : IAsyncResult
        {
            public StorageDevice device;

            public object AsyncState { get; set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return new ManualResetEvent(true); }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }
}
