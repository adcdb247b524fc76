// Stand-in for the Xbox 360 storage of XNA 3.1 (Microsoft.Xna.Framework.Storage), which MonoGame
// does not have: a container is a folder under the user's local application data.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        public StorageContainer(string titleName)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Hypno", titleName);
            Directory.CreateDirectory(Path);
        }

        public void Dispose() { }
    }
}
