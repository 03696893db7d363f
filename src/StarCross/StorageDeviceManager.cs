using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace StarCross
{
    /// <summary>
    /// Keeps the game's storage device: shows the device selector when asked and raises events
    /// when the selector is cancelled or the chosen device goes away.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        public StorageDevice Device;
        public PlayerIndex PlayerToPrompt;

        bool showSelector;
        bool wasConnected;
        IAsyncResult selectorResult;

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The selector is shown on the next Update, for PlayerToPrompt.
        /// </summary>
        public void PromptForDevice()
        {
            showSelector = true;
        }

        public override void Update(GameTime gameTime)
        {
            // Raised once when the device goes; Device stays set until a new one is chosen.
            if (Device != null && wasConnected && !Device.IsConnected)
            {
                wasConnected = false;
                Raise(DeviceDisconnected);
            }

            if (showSelector && selectorResult == null)
            {
                showSelector = false;
                selectorResult = Guide.BeginShowStorageDeviceSelector(PlayerToPrompt, null, null);
            }

            if (selectorResult != null && selectorResult.IsCompleted)
            {
                StorageDevice device = Guide.EndShowStorageDeviceSelector(selectorResult);
                selectorResult = null;
                if (device == null)
                {
                    Raise(DeviceSelectorCanceled);
                }
                else
                {
                    Device = device;
                    wasConnected = device.IsConnected;
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// A handler that answers Force makes the selector show again.
        /// </summary>
        void Raise(EventHandler<StorageDeviceEventArgs> handler)
        {
            StorageDeviceEventArgs args = new StorageDeviceEventArgs();
            if (handler != null)
            {
                handler(this, args);
            }
            if (args.EventResponse == StorageDeviceSelectorEventResponse.Force)
            {
                showSelector = true;
            }
        }
    }
}
