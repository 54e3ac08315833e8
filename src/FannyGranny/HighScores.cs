/*
 * Keeps a ten-entry high score table for the game, stored as XML through an EasyStorage save
 * device. Initialize chooses between the stored file and a built-in default table. It writes the
 * defaults out when no file exists and then reads the file back. Any failed save or load turns
 * saving off, and the defaults are then kept only in memory. Save and load hand data to their
 * stream callbacks through the currentDataToSave and currentDataLoaded fields.
 * CheckAndUpdateMainHighScore inserts a qualifying score into the descending table and refreshes
 * the cached cutoff that later scores must beat.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace FannyGranny
{
    // Highscores are kept in a single HighScoreData structure holding parallel arrays
    public class HighScores
    {
        /// <summary>
        /// One serializer handles both directions; it writes the public fields of HighScoreData,
        /// including Count, as XML.
        /// </summary>
        XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));

        /// <summary>
        /// Size of the default table and the slot read for the cutoff; it is also stored as the
        /// last default entry's level.
        /// </summary>
        const int numHighscores = 10;

        const string theContainerName = "Fanny Granny's Great Escape";
        public readonly string MainHighScoresFilename = "highscores.xml";


        // The highscores are loaded into the following structure object.

        // Default data. Used directly when the data file can't be saved or loaded.
        public HighScoreData mainGameHighScores;


        /// <summary>
        /// Cached score of the last slot; a score must be strictly greater than this to enter the
        /// table. It stays 0 until Initialize sets it.
        /// </summary>
        private int lowestMainGameHighScore;
        /// <summary>
        /// Set true by the first qualifying score and cleared only by Init, so it reports whether
        /// any high score has been made since the last Init.
        /// </summary>
        public bool isNewMainGameHighScore;

        #region Loading / Saving

        /// <summary>
        /// Starts true and is turned false by any failed save, load or file check; nothing here
        /// turns it back on, so once it is false every later save returns at once.
        /// </summary>
        private bool canSave = true;
        public bool CanSave
        {
            get { return canSave; }
            set { canSave = value; }
        }

        /// <summary>
        /// The device callbacks receive only a stream, so these fields carry the table into and out
        /// of them; each must be set before the device call that runs its callback.
        /// </summary>
        private HighScoreData currentDataToSave;
        private HighScoreData currentDataLoaded;

        // SAVE / LOAD EasyStorage

        public void SaveHighScores(HighScoreData data, EasyStorage.ISaveDevice saveDevice,
                                                    string containerName, string fileName)
        {

            // Save adheres to EasyStorage Process

            if (!CanSave) return;

            try
            {
                currentDataToSave = data;

                // The device calls EasySaveHighScores with its stream, which serializes
                // currentDataToSave.
                saveDevice.Save(containerName, fileName, EasySaveHighScores);
            }

            catch
            {
                // Any exception from the device or the serializer ends all further saving instead
                // of reaching the caller.
                CanSave = false;
            }
        }

        private void EasySaveHighScores(System.IO.Stream stream)
        {
            serializer.Serialize(stream, currentDataToSave);
        }


        public HighScoreData LoadHighScores(EasyStorage.ISaveDevice saveDevice, string containerName, string fileName)
        {
            // Returns the saved, loaded HighScoreData, to the caller.

            currentDataLoaded = new HighScoreData();

            try
            {
                // Load runs EasyLoadHighScores, which replaces currentDataLoaded with the
                // deserialized table.
                saveDevice.Load(containerName, fileName, EasyLoadHighScores);
                return currentDataLoaded;
            }

            catch
            {
                // On failure the caller gets an empty struct whose arrays are null and whose Count
                // is 0; Initialize replaces it because CanSave is now false.
                currentDataLoaded = new HighScoreData();
                CanSave = false;

                return currentDataLoaded;
            }
        }

        private void EasyLoadHighScores(System.IO.Stream stream)
        {
            currentDataLoaded = (HighScoreData)serializer.Deserialize(stream);
        }

        #endregion

        #region HighScore

        /// <summary>
        /// Builds the ten-entry default table, sorted by score from highest to lowest, whenever no
        /// stored file can be used. With saving on, the defaults go to the device and
        /// mainGameHighScores is left for the later load; with saving off, they become
        /// mainGameHighScores directly.
        /// </summary>
        private void InitMainHighScores(string containerName, string fileName, EasyStorage.ISaveDevice saveDevice)
        {
            HighScoreData defaultData = new HighScoreData();

            try
            {
                // When saving is on and the file already exists, nothing is built here and the
                // existing file is kept.
                if (!CanSave || !saveDevice.FileExists(containerName, fileName))
                {
                    defaultData = new HighScoreData(numHighscores);

                    // Top Scorer
                    defaultData.PlayerName[0] = "TopGran";
                    defaultData.Level[0] = 100;
                    defaultData.Score[0] = 50000000;
                    defaultData.Difficulty[0] = "Normal";


                    // End Top Scorer

                    // High Scores
                    defaultData.PlayerName[1] = "Fanny";
                    defaultData.Level[1] = 90;
                    defaultData.Score[1] = 40000000;
                    defaultData.Difficulty[1] = "Normal";

                    defaultData.PlayerName[2] = "Rowan";
                    defaultData.Level[2] = 80;
                    defaultData.Score[2] = 35000000;
                    defaultData.Difficulty[2] = "Normal";

                    defaultData.PlayerName[3] = "Milo";
                    defaultData.Level[3] = 70;
                    defaultData.Score[3] = 30000000;
                    defaultData.Difficulty[3] = "Normal";

                    defaultData.PlayerName[4] = "Greta";
                    defaultData.Level[4] = 60;
                    defaultData.Score[4] = 20000000;
                    defaultData.Difficulty[4] = "Normal";

                    defaultData.PlayerName[5] = "Tessa";
                    defaultData.Level[5] = 50;
                    defaultData.Score[5] = 15000000;
                    defaultData.Difficulty[5] = "Normal";

                    defaultData.PlayerName[6] = "Otto";
                    defaultData.Level[6] = 40;
                    defaultData.Score[6] = 10000000;
                    defaultData.Difficulty[6] = "Normal";

                    defaultData.PlayerName[7] = "Ivy";
                    defaultData.Level[7] = 30;
                    defaultData.Score[7] = 800000;
                    defaultData.Difficulty[7] = "Normal";

                    defaultData.PlayerName[8] = "Hugo";
                    defaultData.Level[8] = 20;
                    defaultData.Score[8] = 400000;
                    defaultData.Difficulty[8] = "Normal";


                    defaultData.PlayerName[9] = "Felix";
                    defaultData.Level[9] = numHighscores;
                    defaultData.Score[9] = 200000;
                    defaultData.Difficulty[9] = "Normal";

                    
                    // A failed save here sets CanSave false inside SaveHighScores without
                    // throwing, which makes Initialize call this method again and take the
                    // in-memory branch.
                    if (CanSave)
                    {
                        SaveHighScores(defaultData, saveDevice, containerName, fileName);
                    }

                    else
                    {
                        mainGameHighScores = defaultData;
                    }
                }
            }
            catch
            {
                // Same defaults as the try block, used when FileExists or anything before it
                // throws; saving is then turned off.
                defaultData = new HighScoreData(numHighscores);

                // Top Scorer
                defaultData.PlayerName[0] = "TopGran";
                defaultData.Level[0] = 100;
                defaultData.Score[0] = 50000000;
                defaultData.Difficulty[0] = "Normal";


                // End Top Scorer

                // Normal Scores
                defaultData.PlayerName[1] = "Fanny";
                defaultData.Level[1] = 90;
                defaultData.Score[1] = 40000000;
                defaultData.Difficulty[1] = "Normal";

                defaultData.PlayerName[2] = "Rowan";
                defaultData.Level[2] = 80;
                defaultData.Score[2] = 35000000;
                defaultData.Difficulty[2] = "Normal";

                defaultData.PlayerName[3] = "Milo";
                defaultData.Level[3] = 70;
                defaultData.Score[3] = 30000000;
                defaultData.Difficulty[3] = "Normal";

                defaultData.PlayerName[4] = "Greta";
                defaultData.Level[4] = 60;
                defaultData.Score[4] = 20000000;
                defaultData.Difficulty[4] = "Normal";

                defaultData.PlayerName[5] = "Tessa";
                defaultData.Level[5] = 50;
                defaultData.Score[5] = 15000000;
                defaultData.Difficulty[5] = "Normal";

                defaultData.PlayerName[6] = "Otto";
                defaultData.Level[6] = 40;
                defaultData.Score[6] = 10000000;
                defaultData.Difficulty[6] = "Normal";

                defaultData.PlayerName[7] = "Ivy";
                defaultData.Level[7] = 30;
                defaultData.Score[7] = 800000;
                defaultData.Difficulty[7] = "Normal";

                defaultData.PlayerName[8] = "Hugo";
                defaultData.Level[8] = 20;
                defaultData.Score[8] = 400000;
                defaultData.Difficulty[8] = "Normal";


                defaultData.PlayerName[9] = "Felix";
                defaultData.Level[9] = numHighscores;
                defaultData.Score[9] = 200000;
                defaultData.Difficulty[9] = "Normal";

                mainGameHighScores = defaultData;
                CanSave = false;
            }

        }

        /// <summary>
        /// Must run before CheckAndUpdateMainHighScore, which reads the table arrays and the cached
        /// lowest score set at the end of this method.
        /// </summary>
        public virtual void Initialize(EasyStorage.ISaveDevice saveDevice)
        {

            InitMainHighScores(theContainerName, MainHighScoresFilename, saveDevice);

            // CanSave still being true means the file either existed or the defaults were just
            // saved to it, so the table is read from the device either way.
            if (CanSave) // File exists, so load it
            {
                mainGameHighScores =
                            LoadHighScores(saveDevice, theContainerName, MainHighScoresFilename);
            }

            // A save or load that failed has turned saving off, so the default table is built in
            // memory instead.
            if (!CanSave)
            {
                // On this second call CanSave is false, so the defaults are built again and
                // assigned directly to mainGameHighScores.
                InitMainHighScores(theContainerName, MainHighScoresFilename, saveDevice);
            }

            // Reading the last slot requires mainGameHighScores to hold numHighscores entries. The
            // default table does, but a loaded file with fewer entries would throw here.
            lowestMainGameHighScore = mainGameHighScores.Score[numHighscores - 1];
        }

        /// <summary>
        /// Only the new-score flag is set here; the table and the cutoff stay unset until
        /// Initialize.
        /// </summary>
        public HighScores()
        {
            Init();
        }

        public void Init()
        {
            isNewMainGameHighScore = false;
        }


        /// <summary>
        /// Writes the current table under the same container and file name that Initialize reads;
        /// does nothing once CanSave is false.
        /// </summary>
        public void SaveMainHighScores(EasyStorage.ISaveDevice saveDevice)
        {
            SaveHighScores(mainGameHighScores, saveDevice, theContainerName, MainHighScoresFilename);
        }

        public bool IsNewMainHighScore(Int32 score, string player, Int32 level, string difficulty)
        {
            // Compares only against the cached lowest score and leaves the table and the new-score
            // flag untouched.
            return (score > lowestMainGameHighScore);
        }

        /// <summary>
        /// Adds a score to the table if it beats the last slot and returns whether it did. Ties do
        /// not qualify: a score equal to the lowest is rejected, and a score equal to an entry is
        /// placed below it.
        /// </summary>
        public bool CheckAndUpdateMainHighScore(Int32 score, string player, Int32 level, string difficulty)
        {
            if (score <= lowestMainGameHighScore) return false;
            isNewMainGameHighScore = true;


            // The table is in descending order, so the first entry the score beats is where it
            // goes, and later entries move down one place.
            int scoreIndex = -1;
            for (int i = 0; i < mainGameHighScores.Count; i++)
            {
                // Example with the default table: 25000000 does not beat 50000000, 40000000,
                // 35000000 or 30000000, but beats 20000000, so scoreIndex becomes 4.
                if (score > mainGameHighScores.Score[i])
                {
                    scoreIndex = i;
                    break;
                }
            }

            // Update the Scores

            if (scoreIndex > -1)
            {

                // Walks from the end toward scoreIndex so each entry is copied before it is
                // overwritten, and the old last entry is dropped. In the example, entries 8 down
                // to 4 move to slots 9 down to 5, and the 200000 entry is lost.
                for (int i = mainGameHighScores.Count - 1; i > scoreIndex; i--)
                {
                    mainGameHighScores.PlayerName[i] = mainGameHighScores.PlayerName[i - 1];
                    mainGameHighScores.Score[i] = mainGameHighScores.Score[i - 1];
                    mainGameHighScores.Level[i] = mainGameHighScores.Level[i - 1];
                    mainGameHighScores.Difficulty[i] = mainGameHighScores.Difficulty[i - 1];


                }

                mainGameHighScores.PlayerName[scoreIndex] = player;
                mainGameHighScores.Score[scoreIndex] = score;
                mainGameHighScores.Level[scoreIndex] = level;
                mainGameHighScores.Difficulty[scoreIndex] = difficulty;
            }

            // In the example the new last slot holds 400000, which becomes the cutoff for the next
            // score.
            lowestMainGameHighScore = mainGameHighScores.Score[numHighscores - 1];


            return (isNewMainGameHighScore);

        }




        #endregion

        #region HighScoreData structure

        /// <summary>
        /// Holds the table as four parallel arrays, where index i of each array describes the same
        /// entry. As a struct, its copies share the same arrays, so changing an element through
        /// mainGameHighScores changes every copy that refers to them.
        /// </summary>
        public struct HighScoreData
        {

            public string[] PlayerName;
            public Int32[] Score;
            public Int32[] Level;
            public string[] Difficulty;

            // The number of entries in each array.
            public Int32 Count;



            // Constructor automatically initializes the array objects.

            public HighScoreData(Int32 count)
            {
                // All four arrays get the same length; the parameterless default struct instead
                // leaves them null with Count 0.
                PlayerName = new string[count];
                Score = new Int32[count];
                Level = new Int32[count];
                Difficulty = new string[count];

                // Save the count.

                this.Count = count;
            }
        }

        #endregion


    }
}
