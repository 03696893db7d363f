// Stands in for XNA 3.1 on a machine without it: storage. The one device is a folder, the
// STORAGE_ROOT environment variable or else Storage beside the program.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(AppContext.BaseDirectory, "Storage");
            StorageContainer container = new StorageContainer();
            container.Path = System.IO.Path.Combine(root, titleName);
            Directory.CreateDirectory(container.Path);
            return container;
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path;

        public void Dispose()
        {
        }
    }
}
