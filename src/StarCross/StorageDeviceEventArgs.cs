/*
 * Event argument types: one carries a storage device selector response, the other whether to
 * prompt for a device.
 */
using System;

namespace StarCross
{
    public class StorageDeviceEventArgs : EventArgs 
    {
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }
    }

    public class StorageDevicePromptEventArgs : EventArgs
    {
        public bool PromptForDevice { get; set; }
    }
}
