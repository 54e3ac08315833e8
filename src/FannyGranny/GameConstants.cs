/*
 * Holds fixed strings shared across the game: the title and the label used for normal difficulty.
 */
namespace FannyGranny
{
    class GameConstants
    {
        public const string GameName = "Fanny Granny's Great Escape";
        
        /// <summary>
        /// This is the name we share to the game that we are in normal mode
        /// </summary>
        public const string DifficultyNormal = "Normal";
    }
}
