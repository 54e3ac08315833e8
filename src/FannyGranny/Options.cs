/*
 * Keeps the player's music and effects volume, difficulty and HUD scale in one OptionsData value,
 * and stores it as XML in the "options.xml" file through an ISaveDevice. Initialize first writes a
 * defaults file if none exists, then loads the file, so Initialize must be called before the
 * stored settings are used. The save device callbacks receive only a Stream, so the data to write
 * and the data read pass through two scratch fields. Any exception during setup, saving or loading
 * clears canSave. After that, saves are skipped and loads return the in-memory options.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using EasyStorage;
using System.IO;
using GameStateManagement;


namespace FannyGranny
{
    public class Options
    {
        private const string theContainerName = "Fanny Granny's Great Escape";

        /// <summary>
        /// A value type, so getting or setting CurrentOptionsData copies it; changing a copy that
        /// was returned leaves the stored options untouched.
        /// </summary>
        public struct OptionsData
        {
            public int musicVolume;
            public int sfxVolume;

            /// <summary>
            /// Not written to or read from the XML file.
            /// </summary>
            [XmlIgnoreAttribute]
            public GamePlayStateManager.EnumDifficulty difficulty;
            
            public float hudScale;


            /// <summary>
            /// The argument is ignored; calling this constructor gives these defaults, whereas new
            /// OptionsData() leaves every field zero.
            /// </summary>
            public OptionsData(int i)
            {
                // defaults
                difficulty = GamePlayStateManager.EnumDifficulty.Normal;
                musicVolume = 40;
                sfxVolume = 60;

                hudScale = 0.9f;
            }
        }

        /// <summary>
        /// Hand-off buffers for EasySaveOptions and EasyLoadOptions, which only get the stream.
        /// </summary>
        OptionsData currentDataToSave;
        OptionsData currentDataLoaded;

        OptionsData options;
        public readonly string OptionsFilename = "options.xml";
        XmlSerializer serializer = new XmlSerializer(typeof(OptionsData));

       

        /// <summary>
        /// Once false, it only becomes true again through the CanSave setter.
        /// </summary>
        bool canSave = true;

        public bool CanSave
        {
            get { return canSave; }
            set { canSave = value; }
        }

        public Options()
        {
        }


        // steps of 10, wrapping back to zero after the maximum
        public void IncreaseMusicVolume()
        {
            // For example 90 becomes 100, and 100 becomes 110 % 110 = 0; a value off the step grid
            // such as 105 becomes 5.
            MusicVolume = (MusicVolume + 10) % 110;
        }

        public void IncreaseSFXVolume()
        {
            SFXVolume = (SFXVolume + 10) % 110;
        }

        public int MusicVolume
        {
            get { return options.musicVolume; }
            set
            {
                options.musicVolume = value;
            }
        }

        public int SFXVolume
        {
            get { return options.sfxVolume; }
            set
            {
                options.sfxVolume = value;
            }
        }


        /// <summary>
        /// Same Easy, Normal, Hard, Insane order as CycleDifficultyRight; a value outside those
        /// four is left unchanged.
        /// </summary>
        public void CycleDifficulty()
        {
            switch (options.difficulty)
            {
                case GamePlayStateManager.EnumDifficulty.Easy:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Normal;
                    break;
                case GamePlayStateManager.EnumDifficulty.Normal:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Hard;
                    break;
                case GamePlayStateManager.EnumDifficulty.Hard:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Insane;
                    break;
                case GamePlayStateManager.EnumDifficulty.Insane:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Easy;
                    break;
            }
        }


        /// <summary>
        /// Reverse order, with Easy wrapping round to Insane.
        /// </summary>
        public void CycleDifficultyLeft()
        {
            switch (options.difficulty)
            {
                case GamePlayStateManager.EnumDifficulty.Easy:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Insane;
                    break;
                case GamePlayStateManager.EnumDifficulty.Normal:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Easy;
                    break;
                case GamePlayStateManager.EnumDifficulty.Hard:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Normal;
                    break;
                case GamePlayStateManager.EnumDifficulty.Insane:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Hard;
                    break;
            }
        }

        public void CycleDifficultyRight()
        {
            switch (options.difficulty)
            {
                case GamePlayStateManager.EnumDifficulty.Easy:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Normal;
                    break;
                case GamePlayStateManager.EnumDifficulty.Normal:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Hard;
                    break;
                case GamePlayStateManager.EnumDifficulty.Hard:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Insane;
                    break;
                case GamePlayStateManager.EnumDifficulty.Insane:
                    options.difficulty = GamePlayStateManager.EnumDifficulty.Easy;
                    break;
            }
        }

        public OptionsData CurrentOptionsData
        {
            get { return options; }
            set { options = value; }
        }


        public GamePlayStateManager.EnumDifficulty Difficulty
        {
            get { return options.difficulty; }
            set { options.difficulty = value; }
        }

        public float HudScale
        {
            get { return options.hudScale; }
            set { options.hudScale = value; }
        }

        public virtual void Initialize(ISaveDevice saveDevice)
        {
            // InitOptions must run first: it writes a defaults file when none exists, so the load
            // that follows has something to read, and it clears canSave if the device fails.
            InitOptions(theContainerName, this.OptionsFilename, saveDevice);
            if (canSave)
                options = LoadOptions(saveDevice, theContainerName, this.OptionsFilename);
        }

        void InitOptions(string containerName, string fileName, ISaveDevice saveDevice)
        {
            OptionsData defaultData = new OptionsData(1);
            try
            {
                // When the file already exists, the defaults become the in-memory options until
                // the load replaces them. When the file is written here, options is filled only by
                // the load in Initialize.
                if (canSave && !saveDevice.FileExists(containerName, fileName))
                {
                    SaveOptions(defaultData, saveDevice, containerName, fileName);
                }
                else
                {
                    options = defaultData;
                }
            }
            catch (Exception)
            {
                // safely fall back on reasonable defaults...
                options = defaultData;
                canSave = false;
            }
        }


        public void SaveOptions(ISaveDevice saveDevice)
        {
            try
            {
                SaveOptions(options, saveDevice, theContainerName, this.OptionsFilename);
            }
            catch
            {
                // A failure disables saving for the rest of the session instead of throwing to the
                // caller.
                canSave = false;
            }
        }


        private void SaveOptions(OptionsData data, ISaveDevice saveDevice, string containerName, string fileName)
        {
            if (!canSave) return;

            currentDataToSave = data;

            // Save calls EasySaveOptions with the open stream; exceptions from the device or the
            // serializer reach the caller, and both callers catch them.
            saveDevice.Save(containerName, fileName, EasySaveOptions);
        }

        void EasySaveOptions(Stream stream)
        {
            serializer.Serialize(stream, currentDataToSave);
        }

        OptionsData LoadOptions(ISaveDevice saveDevice, string containerName, string fileName)
        {
            // With saving disabled, the device is not read and the current options are kept.
            if (!canSave) return options;

            try
            {
                // Reset first so nothing from an earlier load carries over; on success the
                // callback overwrites it.
                currentDataLoaded = new OptionsData();
                saveDevice.Load(containerName, fileName, EasyLoadOptions);

                // the difficulty is not saved, so always start on Normal
                currentDataLoaded.difficulty = GamePlayStateManager.EnumDifficulty.Normal;

                return currentDataLoaded;
            }
            catch
            {
                // A missing or unreadable file falls back to the options already in memory.
                canSave = false;
                return options;
            }
        }

        void EasyLoadOptions(Stream stream)
        {
            currentDataLoaded = (OptionsData)serializer.Deserialize(stream);
        }
    }
}
