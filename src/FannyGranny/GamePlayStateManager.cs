#region File Description
//-----------------------------------------------------------------------------
// GamePlayStateManager.cs
//
//-----------------------------------------------------------------------------
#endregion


using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using FannyGranny;



namespace FannyGranny
{
    /// <summary>
    /// Keeps the figures of one play session: wrapping and real level counters, a road level, the
    /// score, a countdown timer, total play time and clean-pass counters, and holds the HUD and
    /// Rumblers used during play. Update is called each frame to add to total time and run the
    /// countdown down to zero, and UpdateCheckpointTime refills the countdown. The Score setter
    /// takes writes only while currentState is InGame. It caps the score, and until a high score
    /// has been announced it checks the table and tells the HUD and sound manager. SaveHighScores
    /// uses the same difficulty-to-string mapping to store the final result.
    /// </summary>
    public class GamePlayStateManager
    {
        public enum EnumDifficulty
        {
            Easy = 0,
            Normal = 1,
            Hard = 2,
            Insane = 3
        }

        /// <summary>
        /// The Score setter reads this, so score changes are dropped unless it is InGame.
        /// </summary>
        public GameState currentState = GameState.InMenu;
        public const int MAX_LEVEL = 10;
        public const int MIN_LEVEL = 1;
        public const int TIME_LOW = 10;
        /// <summary>
        /// level wraps within 1..10 while realLevel only counts up; high score entries use
        /// realLevel.
        /// </summary>
        private int level = 1;
        private int realLevel = 1;
        private int levelRoad = 1;
        /// <summary>
        /// Used only by UpdateCheckpointTime to decide how much time a checkpoint adds.
        /// </summary>
        private const int SECS_INC_PER_LEVEL = 30;
        private const int SECS_MINIMUM_TIME = 29;
        private const int SECS_MAXIMUM_TIME = 35;

        private const int SECS_START_TIME = 40;
        /// <summary>
        /// A session's countdown starts at 40 seconds.
        /// </summary>
        private float remainingTimeSecs = SECS_START_TIME;
        /// <summary>
        /// totalTimeSecs goes back to 0 once it passes this.
        /// </summary>
        private const float MAX_TIME = 359999;
        private Game1 theGame;
        private int score;
        private float totalTimeSecs;
        private const int MAX_SCORE = 99999999;
        /// <summary>
        /// Once set, the Score setter stops checking the high score table; nothing in this class
        /// clears it, so a new manager is needed for a fresh announcement.
        /// </summary>
        private bool playerInformedOfHighscore;
        public const int CLEAN_PASS_BONUS_TRIGGER = 50;
        private bool isCleanPassBonusActive = false;
        private int numCrashesPerStage = 0;
        private int numCleanPasses = 0;
        
        public bool IsCleanPassBonusActive
        {
            get { return isCleanPassBonusActive; }
            set { isCleanPassBonusActive = value; }
        }
        
        public int NumCrashesPerStage
        {
            get { return numCrashesPerStage; }
            set { numCrashesPerStage = value; }
        }

        public int NumCleanPasses
        {
            get { return numCleanPasses; }
            set { numCleanPasses = value; }
        }
        
        /// <summary>
        /// Only the clean-pass count is cleared; the crash count and bonus flag keep their values.
        /// </summary>
        public void ResetCleanPasses()
        {
            numCleanPasses = 0;
        }
        
        private HUD theHud;

        public HUD HUD
        {
            get { return theHud; }
            set { theHud = value; }
        }
        protected Rumblers rumblers;

        public Rumblers Rumblers
        {
            get { return rumblers; }
            set { rumblers = value; }
        }

        public GamePlayStateManager(Game1 theGame)
        {
            this.theGame = theGame;
        }

        /// <summary>
        /// The +1 then % 11 with a floor of 1 cycles level through 1..10. From 10, 11 % 11 = 0 and
        /// Max gives 1. realLevel goes from 10 to 11 without wrapping.
        /// </summary>
        public void IncLevel()
        {
            realLevel++;
            level = (Math.Max(1,  (level + 1) % 11));
        }

        /// <summary>
        /// Same 1..10 cycle as level, with no unwrapped counter kept alongside.
        /// </summary>
        public void IncLevelRoad()
        {
            levelRoad = (Math.Max(1, (levelRoad + 1) % 11));
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Three cases. If remainingTimeSecs + 30 is below 29 (only when remaining is under -1), it
        /// becomes 30. Otherwise, if remaining is under 35 it is raised to exactly 35. Anything
        /// else gains 30. Examples: 12 s becomes 35 s, and 40 s becomes 70 s.
        /// </summary>
        public void UpdateCheckpointTime()
        {
            if (remainingTimeSecs + SECS_INC_PER_LEVEL < SECS_MINIMUM_TIME)
            {
                remainingTimeSecs = SECS_MINIMUM_TIME + 1;
                return;
            }

            if (remainingTimeSecs < SECS_MAXIMUM_TIME)
            {
                remainingTimeSecs = SECS_MAXIMUM_TIME;
                return;
            }

            remainingTimeSecs += SECS_INC_PER_LEVEL;
        }

        /// <summary>
        /// Writes are not clamped here; Update brings a value at or below zero to exactly 0 only
        /// after subtracting the frame time.
        /// </summary>
        public float RemainingTimeSecs
        {
            get { return remainingTimeSecs; }
            set 
            { 
                remainingTimeSecs = value;
            }
        }

        public float TotalTimeSecs
        {
            get { return totalTimeSecs; }
        }

        public int Score
        {
            get { return score; }
            set 
            {
                if (currentState != GameState.InGame) return;
                    
                // The value is stored before capping, so any write of MAX_SCORE or more is held at
                // MAX_SCORE.
                score = value;

                if (score >= MAX_SCORE)
                {
                    score = MAX_SCORE;
                }

                // Whenever the score changes, check to see if it is now 
                // within the range of the high score list.
                if (playerInformedOfHighscore == false)
                {
                    //  If the player got a new highscore, let them know.
                    string difficulty = "Normal";
                    // Any value outside the four enum members leaves the default "Normal".
                    switch (theGame.Options.Difficulty)
                    {
                        case EnumDifficulty.Easy:
                            difficulty = "Easy";
                            break;
                        case EnumDifficulty.Normal:
                            difficulty = "Normal";
                            break;
                        case EnumDifficulty.Hard:
                            difficulty = "Hard";
                            break;
                        case EnumDifficulty.Insane:
                            difficulty = "Insane";
                            break;
                    }
                    // Passed are the score, the name for the current PlayerIndex, realLevel and
                    // the difficulty string. On true the message and sound are given once, and the
                    // flag stops later checks.
                    if (theGame.HighScores.IsNewMainHighScore(score, theGame.PlayerName.GetPlayerName(theGame.PlayerIndex), realLevel, difficulty))
                    {
                        theHud.AddNewHighScoreMessage();
                        theGame.SoundManager.PlayHighScoreSound();
                        playerInformedOfHighscore = true;
                    }
                }                
            }
        }

        public int RealLevel
        {
            get { return realLevel; }
        }
        public int Level
        {
            get { return level; }
        }

        public int LevelRoad
        {
            get { return levelRoad; }
            set { levelRoad = value; }
        }

        /// <summary>
        /// Must be called once per frame for both timers to advance.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            float elapsedTimeSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalTimeSecs += elapsedTimeSecs;
            if (totalTimeSecs > MAX_TIME)
            {
                totalTimeSecs = 0;
            }

            // The countdown stops at 0 and stays there until RemainingTimeSecs or
            // UpdateCheckpointTime raises it.
            if (remainingTimeSecs > 0)
            {
                remainingTimeSecs -= elapsedTimeSecs;
                if (remainingTimeSecs <= 0)
                {
                    remainingTimeSecs = 0;
                }
            }
        }

        /// <summary>
        /// Writes to SaveDevice only when CheckAndUpdateMainHighScore reports true, so a score that
        /// doesn't qualify causes no save.
        /// </summary>
        internal void SaveHighScores()
        {
            string difficulty = "Normal";
            switch (theGame.Options.Difficulty)
            {
                case EnumDifficulty.Easy:
                    difficulty = "Easy";
                    break;
                case EnumDifficulty.Normal:
                    difficulty = "Normal";
                    break;
                case EnumDifficulty.Hard:
                    difficulty = "Hard";
                    break;
                case EnumDifficulty.Insane:
                    difficulty = "Insane";
                    break;
            }

            if (theGame.HighScores.CheckAndUpdateMainHighScore(
                score, theGame.PlayerName.GetPlayerName(theGame.PlayerIndex), realLevel, difficulty
                ) == true)
            {
                theGame.HighScores.SaveMainHighScores(theGame.SaveDevice);
            }
        }

        /// <summary>
        /// All the state types of the game are nested within this enum.
        /// </summary>
        public enum GameState
        {
            /// <summary>
            /// Paused is 0 and the others follow in order, 1 to 5.
            /// </summary>
            Paused = 0,
            InMenu,
            InGame,
            GameOverStart,
            GameOver,
            GameOverEnd
        }
    }
}
