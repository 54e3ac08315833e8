/*
 * Keeps the gamertag of each signed-in local player so the game can show a name per controller
 * slot. The constructor hooks the static SignedIn and SignedOut events. The handlers write or
 * clear the slot given by the gamer's PlayerIndex, and GetPlayerName reads it back, falling back
 * to "anonymous".
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;


namespace FannyGranny
{
    public class PlayerName
    {
        /// <summary>
        /// Indexed by (int)PlayerIndex, so the four slots match PlayerIndex.One through Four; this
        /// array and arrGamer are filled only by the event handlers.
        /// </summary>
        string[] arrPlayerName = new string[4];

        public SignedInGamer[] arrGamer = new SignedInGamer[4];
        
        /// <summary>
        /// Handles SignedInGamer.SignedIn and SignedOut events so that we can keep track of player names.
        /// </summary>
        public PlayerName()
        {   
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(HandlePlayerSignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(HandlePlayerSignedOut);
        }

        /// <summary>
        /// Returns player name for supplied PlayerIndex.
        /// </summary>
        public string GetPlayerName(PlayerIndex i)
        {
            // A slot that was never filled, or was cleared by a sign-out, yields "anonymous"
            // instead of null.
            if (arrPlayerName[(int)i] == null)
            {
                return "anonymous";
            }

            return arrPlayerName[(int)i];
        }

        /// <summary>
        /// Event handler for SignedInGamer.SignedIn events to keep track of player names.
        /// </summary>
        private void HandlePlayerSignedIn(Object sender, SignedInEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            int playerIndex = (int)e.Gamer.PlayerIndex;
            arrGamer[playerIndex] = e.Gamer;
            // The name is stored at sign-in time, so later reads return that string without
            // touching the gamer object.
            arrPlayerName[playerIndex] = arrGamer[playerIndex].Gamertag;
        }


        /// <summary>
        /// Event handler for SignedInGamer.SignedOut events to keep track of player names.
        /// </summary>
        private void HandlePlayerSignedOut(Object sender, SignedOutEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            int playerIndex = (int)e.Gamer.PlayerIndex;
            // Clearing both arrays makes GetPlayerName fall back to "anonymous" for this slot
            // until the next sign-in.
            arrGamer[playerIndex] = null;
            arrPlayerName[playerIndex] = null;
        }    
    }

}
