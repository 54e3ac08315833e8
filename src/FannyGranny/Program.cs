#region Using Statements
using System;


#endregion

namespace FannyGranny
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            
            Game1 game;
            try
            {
                using (game = new Game1())
                {
                    game.Run();
                }
            }
            catch (Exception ex)
            {
                using (ExceptionGame expGame = new ExceptionGame(ex))
                {
                    expGame.Run();
                }
            }
            
        }
    }
#endif
}
