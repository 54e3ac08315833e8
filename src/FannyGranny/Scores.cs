/*
 * Holds the point values for driving events and collectable pickups as static fields, so every
 * part of the game reads the same numbers. InitScores rescales them in place by a difficulty
 * multiplier before each game, from the base values whatever the last game's difficulty was.
 */
using System;

namespace FannyGranny
{
    class Scores
    {
        public static int positionScore = 10;
        public static int nearMissScore = 5000;
        public static int fancyPassScore = 10000;
        public static int checkpointScore = 1000;
        public static int cleanStageScore = 50000;

        public static int smiley = 100;
        public static int heart = 200;
        public static int goldbars = 1000;
        public static int rubik = 500;
        public static int gemred = 1500;
        public static int gemblue = 2000;
        public static int star = 800;
        public static int special_gemred = 10000;
        public static int special_gemblue = 20000;
        public static int special_goldbars = 5000;
        public static int special_default = 5000;

        public static int collectorScore = 500;
        public static int boostCollectorScore = 500;

        /// <summary>
        /// The multiplier the values hold now; 1 for the base values.
        /// </summary>
        private static float currentModifier = 1.0f;

        /// <summary>
        /// If the player is on hard mode the scores are worth a bit more
        /// </summary>
        public static void InitScores(float modifier)
        {
            // Each value is multiplied as float, rounded to two decimals as double, then cast to
            // int, which truncates. For example, positionScore 10 with modifier 1.25 gives 12.5,
            // which the rounding keeps, and then becomes 12. The fields hold the last multiplier,
            // so they are scaled by the change from it: Hard then Easy leaves nearMissScore at 2500.
            float newModifier = modifier;
            modifier /= currentModifier;
            currentModifier = newModifier;
            positionScore = (int)System.Math.Round(positionScore * modifier, 2);
            nearMissScore = (int)System.Math.Round(nearMissScore * modifier, 2);
            fancyPassScore = (int)System.Math.Round(fancyPassScore * modifier, 2);
            checkpointScore = (int)System.Math.Round(checkpointScore * modifier, 2);
            cleanStageScore = (int)System.Math.Round(cleanStageScore * modifier, 2);
            smiley = (int)System.Math.Round(smiley * modifier, 2);
            heart = (int)System.Math.Round(heart * modifier, 2);
            goldbars = (int)System.Math.Round(goldbars * modifier, 2);
            rubik = (int)System.Math.Round(rubik * modifier, 2);
            gemred = (int)System.Math.Round(gemred * modifier, 2);
            gemblue = (int)System.Math.Round(gemblue * modifier, 2);
            star = (int)System.Math.Round(star * modifier, 2);
            special_gemred = (int)System.Math.Round(special_gemred * modifier, 2);
            special_gemblue = (int)System.Math.Round(special_gemblue * modifier, 2);
            special_goldbars = (int)System.Math.Round(special_goldbars * modifier, 2);
            special_default = (int)System.Math.Round(special_default * modifier, 2);
            collectorScore = (int)System.Math.Round(collectorScore * modifier, 2);
            boostCollectorScore = (int)System.Math.Round(boostCollectorScore * modifier, 2);
        }
    }
}
