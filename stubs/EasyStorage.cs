/*
 * Replacement for the EasyStorage save-device library, which is not served as a package and sits on
 * XNA's StorageDevice. On a PC there is no device chooser: prompting picks the disk at once. Each
 * container is a folder under the user's local application-data folder (XDG_DATA_HOME or
 * ~/.local/share here); each file is a real file in it.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public enum Language
    {
        English,
    }

    public static class EasyStorageSettings
    {
        public static Language[] SupportedLanguages { get; private set; }

        public static void SetSupportedLanguages(params Language[] languages)
        {
            SupportedLanguages = languages;
        }
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public interface ISaveDevice
    {
        bool FileExists(string containerName, string fileName);
        void Save(string containerName, string fileName, FileAction saveAction);
        void Load(string containerName, string fileName, FileAction loadAction);
    }

    public abstract class SaveDevice : IGameComponent, IUpdateable, ISaveDevice
    {
        public bool DeviceIsConnected { get; set; }
        public bool DeviceWasConnected { get; set; }

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public bool Enabled { get { return true; } }
        public int UpdateOrder { get { return 0; } }
        public event EventHandler<EventArgs> EnabledChanged { add { } remove { } }
        public event EventHandler<EventArgs> UpdateOrderChanged { add { } remove { } }

        /// <summary>
        /// The disk folder that holds the containers.
        /// </summary>
        protected static string RootPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify); }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Chooses the disk at once; a disk that cannot be written cancels the choice.
        /// </summary>
        public void PromptForDevice()
        {
            try
            {
                Directory.CreateDirectory(RootPath);
            }
            catch (Exception)
            {
                if (DeviceSelectorCanceled != null)
                    DeviceSelectorCanceled(this, new SaveDeviceEventArgs());
                return;
            }

            if (DeviceSelected != null)
                DeviceSelected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells the game when the chosen disk folder has gone.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (DeviceIsConnected && !Directory.Exists(RootPath))
            {
                DeviceIsConnected = false;
                if (DeviceDisconnected != null)
                    DeviceDisconnected(this, new SaveDeviceEventArgs());
            }
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(Path.Combine(RootPath, containerName, fileName));
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            string folder = Path.Combine(RootPath, containerName);
            Directory.CreateDirectory(folder);
            using (FileStream stream = File.Create(Path.Combine(folder, fileName)))
            {
                saveAction(stream);
            }
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(RootPath, containerName, fileName)))
            {
                loadAction(stream);
            }
        }
    }

    public class SharedSaveDevice : SaveDevice
    {
    }
}
