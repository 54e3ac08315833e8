/*
 * Counts elapsed game time and, once the total reaches five seconds, has every profiler print
 * against that total, then resets the count to zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    class ProfilerComponent : GameComponent
    {
        private double totalTime = 0;

        public ProfilerComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            totalTime += gameTime.ElapsedGameTime.TotalSeconds;
            if (totalTime >= 5)
            {
                foreach (Profiler p in Profiler.AllProfilers)
                {
                    p.Print(totalTime);
                }
                totalTime = 0;
            }
        }
    }
}
