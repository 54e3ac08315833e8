/*
 * Stand-in for Xbox Live gamer services (Microsoft.Xna.Framework.GamerServices), which MonoGame
 * does not have. Sign-in, presence and the Guide are an outside service that is not rebuilt here:
 * no one signs in, the Guide has no overlay, and the game is always unpaid (trial).
 */
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary>
        /// There is no system overlay on this machine.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The purchase check: unpaid, always. Only the tests may set it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;
    }

    public enum GamerPresenceMode
    {
        AtMenu,
        InGame,
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class SignedInGamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex { get; set; }
        public string Gamertag { get; set; }
        public bool IsSignedInToLive { get; set; }
        public GamerPresence Presence { get; } = new GamerPresence();
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; set; }
    }
}
