/*
 * Models the player's scooter. HandleInput turns throttle, brake, boost, lane-hop and jump input
 * into speed, worldPosition and animation flags, then rewards the clean passes and near misses
 * that Road reports. Update advances the hop, jump and fall animations, the road tilt,
 * invincibility blinking, the boost timer, and the easing of posx toward the desiredPos that
 * UpdateCarPosition sets. Initialize and LoadContent must run before the sprites are used.
 * Lane-hop mode is the main path; steer mode moves posx directly. Draw renders the shadow and then
 * the current sprite, except in the menu state, where UpdateMenuMode only drives the car along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using BelnoTor;
using static FannyGranny.RoadItems;

namespace FannyGranny
{
    /// <summary>
    /// A class to represent the player car. 
    /// </summary>
    public class Player
    {
        /// <summary>
        /// The lane index changes the moment a hop starts, not when it lands, so these properties
        /// report the target lane for the whole hop.
        /// </summary>
        public bool IsInLeftLane
        {
            get { return currentLane == (int)eLane.LEFT;}
        }

        public bool IsInMiddleLane
        {
            get { return currentLane == (int)eLane.MID; }
        }

        public bool IsInRightLane
        {
            get { return currentLane == (int)eLane.RIGHT; }
        }

        //Player Physics
        float worldPosition = 10;
        /// <summary>
        /// World position at the last distance award. HandleInput adds Scores.positionScore once
        /// the position runs more than 100 past it, then moves this value up to the current
        /// position.
        /// </summary>
        float prevScoreWorldPosition = 10;
        /// <summary>
        /// Speed lost per second while the road reports a bump (the magnitude of lastDelta above
        /// limit). It only applies while speed is above 3, so a bump slows the car but never brings
        /// it to a standstill.
        /// </summary>
        const float DECELERATION_OFF_ROAD = 10;
        /// <summary>
        /// Sideways posx change per second in steer mode. Reset restores 300 even if the Turning
        /// setter changed it.
        /// </summary>
        float turning = 300;
        float braking = 20;
        float acceleration = 10;
        public const float maxBoostSpeed = 50.0f;
        float accelerationBoost = 20;
        float deceleration = 7;
        /// <summary>
        /// Unboosted speed cap, also used as the menu drive-by speed. MaxSpeed returns
        /// maxBoostSpeed instead while a boost runs.
        /// </summary>
        float maxSpeed = 25;
        /// <summary>
        /// Selects the control scheme: true for lane hops and jumps with eased sideways catch-up,
        /// false for free steering that moves posx directly.
        /// </summary>
        bool isLaneHopMode = true;
        /// <summary>
        /// Seconds a lane hop takes. UpdateChangingLane divides accumulated time by it, so 0.125 s
        /// into a hop gives an amount of 0.5, halfway through both the spin and the sideways move.
        /// </summary>
        float changeLaneTime = 0.25f;
        /// <summary>
        /// Offset of the hop curve's middle waypoint above currentCarY, which gives the hop its
        /// arc.
        /// </summary>
        const float hopHeight = 300;
        /// <summary>
        /// Seconds the rise of a jump takes. The fall takes fallTime, three times as long, so the
        /// car goes up fast and comes down slowly.
        /// </summary>
        float jumpTime = 0.1f;
        float fallTime = 0.3f;
        /// <summary>
        /// Catch-up factors: each frame posx moves delta × factor × elapsed toward desiredPos. At
        /// 60 frames per second the normal 40 closes about two thirds of the gap per frame, and the
        /// slower 16, used right after a hop lands, about a quarter.
        /// </summary>
        const float posCatchupSpeedNormal = 40;
        const float posCatchupSpeedSlower = 16;
        /// <summary>
        /// Distance the sprite rises at the top of a jump, measured up from currentCarY.
        /// </summary>
        const float jumpHeight = 460;
        /// <summary>
        /// Shadow scale at the top of a jump. It is smaller than the resting scaleShadow of 0.24,
        /// so the shadow shrinks as the car rises.
        /// </summary>
        const float shadowZoomAmount = 0.16f;
        /// <summary>
        /// Seconds of invincibility after IsInvincible is set. The sprite blinks in fade halves of
        /// fadeTimeInit (0.1 s each), so the period holds about seven and a half blinks.
        /// </summary>
        const float invincibleTimeInit = 1.5f;
        const float fadeTimeInit = 0.1f;
        float currentInvincibleTime = invincibleTimeInit;
        float currentFadeTime = fadeTimeInit;
        /// <summary>
        /// Seconds after invincibility starts during which HandleInput ignores throttle and brake;
        /// it only reads them once currentPauseTime is at or below zero.
        /// </summary>
        const float pauseTime = 1.0f;
        byte alpha = 255;

        //My properties
        int currentLane = (int)eLane.MID;
        /// <summary>
        /// Reused buffer that Road.IsCleanPass fills with the cars passed in one frame. It is
        /// cleared before each check and read for lane positions when exactly two cars were passed;
        /// the capacity of 20 only presizes it.
        /// </summary>
        List<RoadItems.RoadItemInfo> listCarsPassed = new List<RoadItems.RoadItemInfo>(20);

        //Player Graphics
        const int CAR_Y_OFFSET = 112;
        /// <summary>
        /// The shadow is placed this far above the viewport bottom, while the car is placed with
        /// CAR_Y_OFFSET against the render height, so the two anchors use different sizes.
        /// </summary>
        const int SHADOW_Y_OFFSET = 44;
        const float playerScale = 0.52f;
        /// <summary>
        /// Resting shadow scale. setPlayerShadowPosition restores it after hops and jumps have
        /// changed the shadow's scale.
        /// </summary>
        const float scaleShadow = 0.24f;
        /// <summary>
        /// All sprites stay null until LoadContent creates them, so LoadContent must run before
        /// Update, Draw or the IsInvincible setter touches currentPlayerSprite.
        /// </summary>
        BelnoTor.Sprite playerNormal;
        BelnoTor.Sprite playerBoosting;
        BelnoTor.Sprite playerBraking;

        BelnoTor.Sprite playerLeft;
        BelnoTor.Sprite playerRight;
        BelnoTor.Sprite playerShadow;
        Texture2D textureScooter;
        Texture2D textureScooterBraking;
        Texture2D textureShadow;

        /// <summary>
        /// worldPosition wrapped into the current section; Update sends it to the HUD level
        /// progress bar each frame.
        /// </summary>
        float sectionWorldPosition = 0;

        //Math helper Variables
        public float speed;
        /// <summary>
        /// Road values that Update stores and HandleInput reads: a lastDelta magnitude above limit
        /// counts as riding over a bump.
        /// </summary>
        float lastDelta;
        float limit;
        /// <summary>
        /// Sideways world offset of the car, moved by hops, steering and the catch-up toward
        /// desiredPos. The sprite's screen X stays at currentCarX whatever posx holds.
        /// </summary>
        float posx;
        int renderWidth, renderHeight;
        int viewportWidth, viewportHeight;

        /// <summary>
        /// Screen position given to the current sprite. setPlayerPosition recomputes it, and during
        /// a hop currentCarY follows the curve's Y.
        /// </summary>
        float currentCarX, currentCarY;
        public BelnoTor.Sprite currentPlayerSprite;

        float playerShadowX, playerShadowY;

        bool isChangingLane = false;
        /// <summary>
        /// Start and stop values of the running hop for posx and rotation. The stop X lies one lane
        /// width from the start.
        /// </summary>
        float interpolateStartX, interpolateStopX;
        float interpolateStartAngle, interpolateStopAngle;
        const int middleLane = 1;
        float currentChangeLaneAmount;
        /// <summary>
        /// Sideways target set by UpdateCarPosition from the road position plus the lane offset.
        /// posx eases toward it whenever no hop is running.
        /// </summary>
        float desiredPos;
        /// <summary>
        /// Set when a hop lands so the catch-up after it uses the slower factor. It is cleared once
        /// posx is within 0.5 of desiredPos.
        /// </summary>
        bool isSlowCatchup = false;
        bool isJumping = false;
        /// <summary>
        /// A jump rises from currentCarY to jumpHeight above it. fallDown reuses these values in
        /// reverse, so the fall ends exactly where the jump began.
        /// </summary>
        float interpolateStartJumpY, interpolateStopJumpY;
        float currentJumpAmount;
        float interpolateStartJumpZoom, interpolateStopJumpZoom;
        bool isFalling = false;
        float interpolateStartFallY, interpolateStopFallY;
        float currentFallAmount;
        float interpolateStartFallZoom, interpolateStopFallZoom;

        bool isInvincible = false, isFadingOut = false;
        /// <summary>
        /// Remaining throttle pause in seconds. Update counts it down, and HandleInput ignores
        /// throttle and brake while it is above zero.
        /// </summary>
        float currentPauseTime;

        /// <summary>
        /// Forward limit from Initialize. HandleInput and UpdateMenuMode set worldPosition to it
        /// instead of moving past it.
        /// </summary>
        float maxPlayerWorldPosition;

        Game1 theGame;
        Road theRoad;
        /// <summary>
        /// Lane held when the most recent hop began. The two-car pass check uses it to tell whether
        /// the player hopped between the lanes of the two cars passed.
        /// </summary>
        int laneBeforeHop;


        public bool isBoosting = false;
        /// <summary>
        /// Seconds of boost left. StartBoosting sets it to BOOST_DURATION, and Update stops the
        /// boost when it reaches zero.
        /// </summary>
        float currentBoostTime = 0;
        const float BOOST_DURATION = 10.0f; //10 seconds
        /// <summary>
        /// Boost bar drained per second while boosting; over the 10 s boost this totals 1.0 of bar
        /// value.
        /// </summary>
        float boostDecrement = 0.1f; 

        /// <summary>
        /// Wheel pivots on the unscaled sprite, halved to (4, 357) and (234, 357). They are
        /// multiplied by the sprite scale to place smoke, and used unscaled as the tilt rotation
        /// origin.
        /// </summary>
        Vector2 leftWheelOrigin = new Vector2(8, 714) * 0.5f;
        Vector2 rightWheelOrigin = new Vector2(468, 714) * 0.5f;

        /// <summary>
        /// Curve controller rebuilt by setHopCurve at each hop; UpdateChangingLane samples it once
        /// per frame.
        /// </summary>
        BezierCurves.CurveMoveController curve;

        /// <summary>
        /// Tilt state: prevBaseOffset is last frame's road base offset truncated to int, and
        /// baseOffsetDiff is the accumulated change that sets the lean.
        /// </summary>
        int prevBaseOffset = 0;
        int baseOffsetDiff = 0;
        /// <summary>
        /// An accumulated offset of MAX_TILT_RANGE or more gives the full MAX_TILT_ROTATION lean.
        /// TILT_RESET_AMOUNT is how much of the accumulation decays per frame once the offset stops
        /// changing.
        /// </summary>
        int MAX_TILT_ROTATION = 28;
        int MAX_TILT_RANGE = 120;
        int TILT_RESET_AMOUNT = 20;
        float currentTiltRotation = 0;
        /// <summary>
        /// Lean magnitude from which a skid sound and smoke fire, at most once per MIN_POS_SKID_GAP
        /// of world travel, with the distance tracked through lastSkidPos.
        /// </summary>
        int MIN_TILT_SKID_AMOUNT = 16;
        int MIN_POS_SKID_GAP = 600;
        float lastSkidPos = 0;

        /// <summary>
        /// Cleared at the top of each HandleInput and set only while the brake is applied, so it
        /// selects the braking sprite for that frame only.
        /// </summary>
        bool isBraking = false;

        // Camera shaking
        const int CAM_SHAKE_LANE_MAX_X = 10;
        const int CAM_SHAKE_LANE_MAX_Y = 10;
        const int CAM_SHAKE_LANE_MAX_ROT = 2;
        const float CAM_SHAKE_LANE_TIME = 0.1f; // 100ms
        /// <summary>
        /// Landing from a jump shakes the camera harder and longer than landing a hop: rotation 4
        /// instead of 2, and 0.15 s instead of 0.1 s.
        /// </summary>
        const int CAM_SHAKE_JUMP_MAX_X = 10;
        const int CAM_SHAKE_JUMP_MAX_Y = 10;
        const int CAM_SHAKE_JUMP_MAX_ROT = 4;
        const float CAM_SHAKE_JUMP_TIME = 0.15f; // 150ms

        /// <summary>
        /// Limits the boost-ready message and sound to one per filled bar. StartBoosting and Reset
        /// clear it.
        /// </summary>
        public bool isBoostReadyNotified = false;
        Texture2D textureScooterBoost;

        /// <summary>
        /// Motor pitch is sent at most once every 30 Update calls, and only if speed changed since
        /// the previous call.
        /// </summary>
        const int updateSpeedSoundEvery = 30;
        int currentSpeedSoundCount = 0;
        float prevspeed = -1f;

        /// <summary>
        /// Forwards to the game state manager, which holds the clean-pass count that HandleInput
        /// increments.
        /// </summary>
        public void ResetCleanPasses()
        {
            theGame.GamePlayStateManager.ResetCleanPasses();
        }

        public bool IsInvincible 
        {
            get { return isInvincible; }
            // Setting true restarts the full invincibility period, the one-second throttle pause
            // and the blink cycle from opaque. Setting false ends all three at once and makes the
            // current sprite opaque.
            set 
            {
                isInvincible = value; 
                if (isInvincible)
                {
                    currentPauseTime = pauseTime;
                    isFadingOut = true;
                    currentFadeTime = fadeTimeInit;
                    currentInvincibleTime = invincibleTimeInit;
                    alpha = 255;
                }
                else
                {
                    isInvincible = false;
                    alpha = 255;
                    currentInvincibleTime = 0;
                    currentFadeTime = 0;
                    currentPauseTime = 0;
                    currentPlayerSprite.SetAlpha(alpha);
                }
            }
        }

        public bool IsBoosting
        {
            get { return isBoosting;}
        }

        /// <summary>
        /// Speed gained per second: 20 while boosting, 10 otherwise.
        /// </summary>
        private float Acceleration
        {
            get { return isBoosting ? this.accelerationBoost : this.acceleration; }
        }

        /// <summary>
        /// Only stores the game and road and sets the start flags. The sprites are created later in
        /// LoadContent, so until then currentPlayerSprite is null.
        /// </summary>
        public Player(Game1 theGame, Road theRoad)
        {
            this.theGame = theGame;
            this.theRoad = theRoad;

            currentPlayerSprite = playerNormal;

            curve = new BezierCurves.QuadBezierCurveController();

            isInvincible = false;
            isFadingOut = false;
            currentFadeTime = fadeTimeInit;
            currentInvincibleTime = invincibleTimeInit;
            alpha = 255;

        }

        /// <summary>
        /// Swaps the drawn sprite and carries over only position and rotation, so the car keeps its
        /// place on screen when it changes look mid-animation.
        /// </summary>
        void ChangeCurrentPlayerSprite(BelnoTor.Sprite newSprite)
        {
            BelnoTor.Sprite oldSprite = currentPlayerSprite;
            currentPlayerSprite = newSprite;

            currentPlayerSprite.Position = oldSprite.Position;
            currentPlayerSprite.Rotation = oldSprite.Rotation;
        }

        /// <summary>
        /// Returns every tuning value and flag to its start state, including values the public
        /// setters may have changed. A new run begins in the middle lane at world position 10, with
        /// no boost, hop or invincibility.
        /// </summary>
        public void Reset()
        {
            //Player
            currentPlayerSprite = playerNormal;
            isInvincible = false;
            isFadingOut = false;
            currentFadeTime = fadeTimeInit;
            currentInvincibleTime = invincibleTimeInit;

            //Physics
            worldPosition = 10.0f;
            sectionWorldPosition = 0.0f;
            // Scoring restarts from the reset position, so the next distance award comes after
            // another 100 units.
            prevScoreWorldPosition = worldPosition;
            speed = 0;
            lastDelta = 0;
            limit = 0;

            turning = 300;

            braking = 20;
            acceleration = 10;
            this.accelerationBoost = 20;
            deceleration = 7;
            posx = 0;
            maxSpeed = 25;

            //Graphics
            currentCarX = 0;
            currentCarY = 0;
            playerShadowX = 0;
            playerShadowY = 0;
            
            isLaneHopMode = true;
            isChangingLane = false;
            interpolateStartX = 0;
            interpolateStopX = 0;
            interpolateStartAngle = 0;
            interpolateStopAngle = 0;
            changeLaneTime = 0.25f;
            currentChangeLaneAmount = 0;
            isSlowCatchup = false;
            isJumping = false;
            interpolateStartJumpY = 0;
            interpolateStopJumpY = 0;
            jumpTime = 0.1f;
            currentJumpAmount = 0;
            interpolateStartJumpZoom = 0;
            interpolateStopJumpZoom = 0;
            isFalling = false;
            interpolateStartFallY = 0;
            interpolateStopFallY = 0;
            fallTime = 0.30f;
            currentFallAmount = 0;
            interpolateStartFallZoom = 0;
            interpolateStopFallZoom = 0;
            isInvincible = false;
            isFadingOut = false;
            currentInvincibleTime = invincibleTimeInit;
            currentFadeTime = fadeTimeInit;
            currentPauseTime = 0;
            alpha = 255;
            currentLane = (int)eLane.MID;

            isBoosting = false;
            currentBoostTime = 0;
            boostDecrement = 0.1f; 

            prevBaseOffset = 0;
            baseOffsetDiff = 0;
            MAX_TILT_ROTATION = 28;
            MAX_TILT_RANGE = 120;
            TILT_RESET_AMOUNT = 20;
            currentTiltRotation = 0;
            MIN_TILT_SKID_AMOUNT = 16;
            MIN_POS_SKID_GAP = 600;
            lastSkidPos = 0;
            isBraking = false;
            isBoostReadyNotified = false;
        }

        //Handles initializing this class when first loaded
        public virtual void Initialize(int renderWidth, 
            int renderHeight, int viewportWidth, int viewportHeight, float maxPlayerWorldPosition)
        {

            // Render size is used to centre and seat the car, viewport height to place the shadow,
            // and maxPlayerWorldPosition to cap forward travel.
            this.renderWidth = renderWidth;
            this.renderHeight = renderHeight;

            this.viewportWidth = viewportWidth;
            this.viewportHeight = viewportHeight;

            this.maxPlayerWorldPosition = maxPlayerWorldPosition;
        }

        /// <summary>
        /// Starts a BOOST_DURATION boost, which raises MaxSpeed to maxBoostSpeed and Acceleration
        /// to 20. Clearing isBoostReadyNotified lets the next full bar be announced again. The
        /// full-bar check is left to HandleInput.
        /// </summary>
        public void StartBoosting()
        {
            isBoostReadyNotified = false;
            isBoosting = true;
            ChangeCurrentPlayerSprite(playerBoosting);
            currentBoostTime = BOOST_DURATION;
            theGame.SoundManager.PlayPlayerStartBoostSound();
        }

        /// <summary>
        /// Ends the boost at once. Any speed above maxSpeed is cut back by the clamp in the next
        /// HandleInput, not here.
        /// </summary>
        public void StopBoosting()
        {
            isBoosting = false;
            currentBoostTime = 0;
            theGame.SoundManager.PlayPlayerStopBoostSound();
        }

        /// <summary>
        /// Returns the rectangle of whichever sprite is current, so it follows sprite swaps.
        /// </summary>
        public Rectangle GetCollisionRect()
        {
            return currentPlayerSprite.collisionRect;
        }

        /// <summary>
        /// The position advances by the whole speed each frame, so one frame moves at most
        /// MaxSpeed.
        /// </summary>
        public float GetMaximumMovementPerFrame()
        {
            // While boosting this is 50; otherwise it is the maxSpeed field.
            return this.MaxSpeed;
        }

        /// <summary>
        /// Sets desiredPos from the road position newPos, shifted by whole lane widths for lanes
        /// left or right of the middle. Each width is measured at the car's bottom row (currentCarY
        /// plus the scaled sprite height) and multiplied by the road's reciprocal scale there. For
        /// example, one lane left of the middle gives newPos minus one such width. Steer mode
        /// ignores the call.
        /// </summary>
        public void UpdateCarPosition(float newPos)
        {
            if (!isLaneHopMode)
            {
                return;
            }
            desiredPos = newPos;

            if (this.currentLane < (int)eLane.MID)
            {
                // The car is in a left lane, need to move position over to the left
                int renderY = (int)currentCarY + (int)(currentPlayerSprite.Height * playerScale);
                desiredPos -= (((int)eLane.MID - currentLane) * theRoad.GetLaneWidth(renderY) * theRoad.GetReciprocalScale(renderY));
            }
            else if (this.currentLane > (int)eLane.MID)
            {
                // The car is in a right lane, need to move position over to the right
                int renderY = (int)currentCarY + (int)(currentPlayerSprite.Height * playerScale);
                desiredPos += ((currentLane - (int)eLane.MID) * theRoad.GetLaneWidth(renderY) * theRoad.GetReciprocalScale(renderY));
            }
        }

        //Returns the width of the player
        public float getLimitWidth() { return playerNormal.Width; }

        //Handles loading all content
        public virtual void LoadContent()
        {
            // The three scooter textures name the same sheet. ContentManager returns its cached
            // asset for a repeated name, so they share one texture and differ only by the source
            // rectangle taken from SpriteDimensions.
            textureScooter = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureScooterBoost = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureScooterBraking = theGame.Content.Load<Texture2D>("images/mixed_sheet1");
            textureShadow = theGame.Content.Load<Texture2D>("images/car_sheet");

            // Each sprite is a single-frame AutomatedSprite cut from the sheet with its own
            // origin. All car sprites share playerScale, so swapping between them keeps the size.
            playerNormal = new AutomatedSprite(textureScooter, Vector2.Zero, new Point(SpriteDimensions.fw_playerNormal, SpriteDimensions.fh_playerNormal), 0,
                new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);

            playerNormal.origin.X = SpriteDimensions.ox_playerNormal;
            playerNormal.origin.Y = SpriteDimensions.oy_playerNormal;
            playerNormal.Scale = playerScale;

            playerBoosting = new AutomatedSprite(textureScooterBoost, Vector2.Zero, new Point(SpriteDimensions.fw_playerBoost, SpriteDimensions.fh_playerBoost), 0,
                new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);

            playerBoosting.origin.X = SpriteDimensions.ox_playerBoost;
            playerBoosting.origin.Y = SpriteDimensions.oy_playerBoost;
            playerBoosting.Scale = playerScale;

            playerBraking = new AutomatedSprite(textureScooterBraking, Vector2.Zero, new Point(SpriteDimensions.fw_playerBrake, SpriteDimensions.fh_playerBrake), 0,
                new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);

            playerBraking.origin.X = SpriteDimensions.ox_playerBrake;
            playerBraking.origin.Y = SpriteDimensions.oy_playerBrake;
            playerBraking.Scale = playerScale;

            playerLeft = new AutomatedSprite(textureScooter, Vector2.Zero, new Point(SpriteDimensions.fw_playerLeft, SpriteDimensions.fh_playerLeft), 0,
                new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);

            playerLeft.origin.X = SpriteDimensions.ox_playerLeft;
            playerLeft.origin.Y = SpriteDimensions.oy_playerLeft;
            playerLeft.Scale = playerScale;

            playerRight = new AutomatedSprite(textureScooter, Vector2.Zero, new Point(SpriteDimensions.fw_playerRight, SpriteDimensions.fh_playerRight), 0,
                new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);

            playerRight.origin.X = SpriteDimensions.ox_playerRight;
            playerRight.origin.Y = SpriteDimensions.oy_playerRight;
            playerRight.Scale = playerScale;

            // The shadow comes from a separate sheet at scaleShadow, which hops and jumps change
            // for a while.
            playerShadow = new AutomatedSprite(textureShadow, Vector2.Zero, new Point(SpriteDimensions.fw_playerShadow, SpriteDimensions.fh_playerShadow), 0,
                new Point(0, 0), new Point(1, 1), Vector2.Zero, 0, "", 0);

            playerShadow.origin.X = SpriteDimensions.ox_playerShadow;
            playerShadow.origin.Y = SpriteDimensions.oy_playerShadow;
            playerShadow.Scale = scaleShadow;

            // After loading, the normal sprite is current, the same state Reset sets.
            currentPlayerSprite = playerNormal;
        }

        //Handles drawing all content
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (theGame.GamePlayStateManager.currentState == GamePlayStateManager.GameState.InMenu)
            {
                // Just want to see the player drive by in the background
                return;
            }

            // Shadow first, so the car draws over it.
            playerShadow.Draw(gameTime, spriteBatch);
            currentPlayerSprite.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Rebuilds the hop path from three waypoints: the start, a midpoint hopHeight above the
        /// car, and the end. The end waypoints sit at the car's current screen Y, so the hop lands
        /// at the height it began.
        /// </summary>
        private void setHopCurve()
        {
            curve.Init();
            curve.ResetPosition();
            curve.AddWayPoint(new Vector2(interpolateStartX, currentCarY));
            curve.AddWayPoint(new Vector2(interpolateStartX + ((interpolateStopX - interpolateStartX) / 2), currentCarY - hopHeight));
            curve.AddWayPoint(new Vector2(interpolateStopX, currentCarY));
        }

        /// <summary>
        /// Starts a jump unless a hop is running. The rise goes from currentCarY to jumpHeight
        /// higher while the shadow shrinks from 0.24 to 0.16, and UpdateLaneHopMode drives
        /// UpdateJump each frame after that.
        /// </summary>
        private void jumpUp()
        {
            if (isChangingLane)
            {
                // Don't jump or fall if we're in the middle of a lane change
                return;
            }

            int yDistance =  (int)currentCarY; 

            interpolateStartJumpY = yDistance;
            interpolateStopJumpY = yDistance - jumpHeight;

            interpolateStartJumpZoom = scaleShadow;
            interpolateStopJumpZoom = shadowZoomAmount;

            currentJumpAmount = 0;

            isJumping = true;

            theGame.SoundManager.PlayPlayerJumpSound();
        }

        /// <summary>
        /// Reverses the jump: Y and shadow zoom run from the top values back to the starting ones,
        /// so the car lands exactly on the height it left.
        /// </summary>
        private void fallDown()
        {
            interpolateStartFallY = interpolateStopJumpY;
            interpolateStopFallY = interpolateStartJumpY;

            interpolateStartFallZoom = interpolateStopJumpZoom;
            interpolateStopFallZoom = scaleShadow;

            currentFallAmount = 0;

            isFalling = true;
        }

        /// <summary>
        /// Starts a hop one lane to the left. currentLane changes now, before the animation plays,
        /// so lane checks see the target lane for the whole hop. HandleInputLaneHopMode has already
        /// checked that a lane exists to the left.
        /// </summary>
        private void LaneHopLeft()
        {
            if (isJumping)
            {
                // Don't switch lanes if we're in the middle of a jump/fall
                return;
            }

            int renderY = (int)currentCarY + (int)(currentPlayerSprite.Height * playerScale);
            laneBeforeHop = currentLane;
            currentLane--;
            interpolateStartX = posx;
            // Stop X is one lane width left of posx, measured at the car's bottom row and
            // multiplied by the road's reciprocal scale.
            interpolateStopX = posx - theRoad.GetLaneWidth(renderY) * theRoad.GetReciprocalScale(renderY);

            // Rotation runs 360 to 0 for a left hop and 0 to 360 for a right one: a full spin in
            // opposite directions that ends at the same orientation either way.
            interpolateStartAngle = 360;
            interpolateStopAngle = 0;

            currentChangeLaneAmount = 0;
            
            setHopCurve();
                   
            // The shadow shrinks to three quarters while airborne; setPlayerShadowPosition
            // restores scaleShadow when the hop lands.
            playerShadow.Scale *= 0.75f;

            isChangingLane = true;
        }

        /// <summary>
        /// Mirror of LaneHopLeft: the lane index goes up, the stop X lies one lane width to the
        /// right, and the spin turns the other way.
        /// </summary>
        private void LaneHopRight()
        {
            if (isJumping)
            {
                // Don't switch lanes if we're in the middle of a jump/fall
                return;
            }

            int renderY = (int)currentCarY + (int)(currentPlayerSprite.Height * playerScale);
            laneBeforeHop = currentLane;
            currentLane++;
            interpolateStartX = posx;
            interpolateStopX = posx + theRoad.GetLaneWidth(renderY) * theRoad.GetReciprocalScale(renderY);

            interpolateStartAngle = 0;
            interpolateStopAngle = 360;

            currentChangeLaneAmount = 0;
            
            setHopCurve();
             
            playerShadow.Scale *= 0.75f;

            isChangingLane = true;
        }

        /// <summary>
        /// Advances the rise by elapsed time. The amount is time over jumpTime, fed to SmoothStep
        /// for both sprite Y and shadow zoom so the motion eases in and out. XNA's SmoothStep
        /// clamps the amount, so the last frame lands exactly on the stop values. At amount 1 the
        /// fall starts within the same call.
        /// </summary>
        private void UpdateJump(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            currentJumpAmount += elapsed;
            float amount = currentJumpAmount / jumpTime;
            float interpolatedY = MathHelper.SmoothStep(interpolateStartJumpY, interpolateStopJumpY, amount);
            currentPlayerSprite.Position = new Vector2(currentCarX, interpolatedY);

            float interpolatedZoom = MathHelper.SmoothStep(interpolateStartJumpZoom, interpolateStopJumpZoom, amount);
            playerShadow.Scale = interpolatedZoom;
            // The shadow stays centred on the render width at a fixed Y (viewportHeight minus
            // SHADOW_Y_OFFSET), so only its size changes during the jump.
            playerShadowX = (renderWidth / 2) - ((playerShadow.Width * interpolatedZoom) / 2);
            playerShadowY = viewportHeight - SHADOW_Y_OFFSET;
            playerShadow.Position = new Vector2(playerShadowX, playerShadowY);

            if (amount >= 1.0f)
            {               
                // fallDown sets the fall's start and stop values, so the next frame's
                // UpdateLaneHopMode moves on to UpdateFall.
                isJumping = false;
                isFalling = true;

                fallDown();
            }
        }

        /// <summary>
        /// Same easing as UpdateJump, over fallTime (0.3 s). At the end setPlayerPosition snaps the
        /// car to its resting spot, and the landing sound and camera shake play.
        /// </summary>
        private void UpdateFall(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            currentFallAmount += elapsed;
            float amount = currentFallAmount / fallTime;
            float interpolatedY = MathHelper.SmoothStep(interpolateStartFallY, interpolateStopFallY, amount);
            currentPlayerSprite.Position = new Vector2(currentCarX, interpolatedY);

            float interpolatedZoom = MathHelper.SmoothStep(interpolateStartFallZoom, interpolateStopFallZoom, amount);
            playerShadow.Scale = interpolatedZoom;
            playerShadowX = (renderWidth / 2) - ((playerShadow.Width * interpolatedZoom) / 2);
            playerShadowY = viewportHeight - SHADOW_Y_OFFSET;
            playerShadow.Position = new Vector2(playerShadowX, playerShadowY);

            if (amount >= 1.0f)
            {               
                isFalling = false;
                // The shadow is not reset here. On the next frame UpdateLaneHopMode finds no
                // animation running and calls setPlayerShadowPosition.
                setPlayerPosition();

                theGame.SoundManager.PlayPlayerLandSound();
                theGame.camera.Shake(CAM_SHAKE_JUMP_MAX_X, CAM_SHAKE_JUMP_MAX_Y, CAM_SHAKE_JUMP_MAX_ROT, CAM_SHAKE_JUMP_TIME);
            }
        }

        /// <summary>
        /// Moves a hop along, with the amount equal to elapsed time over changeLaneTime. posx and
        /// rotation use Lerp, which does not clamp, so a last frame past 1.0 can carry them a
        /// little beyond the stop values. The end block then snaps posx, and setPlayerPosition
        /// replaces the rotation with the tilt.
        /// </summary>
        private void UpdateChangingLane(GameTime gameTime)
        {
            float elapsed = (float) gameTime.ElapsedGameTime.TotalSeconds;

            currentChangeLaneAmount += elapsed;
            float amount = currentChangeLaneAmount / changeLaneTime;
            posx = MathHelper.Lerp(interpolateStartX, interpolateStopX, amount);
            float rotation = MathHelper.Lerp(interpolateStartAngle, interpolateStopAngle, amount);

            Vector2 position = Vector2.Zero;
            float bezierRotation = 0.0f;
            // Only the curve's Y is used; the position's X and the rotation output are ignored,
            // because the sideways move is carried by posx and the spin by the Lerp above.
            curve.GetNextPositionRotationForTime(amount, 0, ref position, ref bezierRotation);

            currentCarY = position.Y;
            currentPlayerSprite.Position = new Vector2(currentCarX, currentCarY);
            // The spin turns about the sprite's middle, not the wheel pivots the tilt uses.
            currentPlayerSprite.SetRotationOriginMiddle();
            currentPlayerSprite.Rotation = rotation;

            if (amount >= 1.0f)
            {
                //Complete, so final resting on place
                posx = interpolateStopX;
                isChangingLane = false;
                setPlayerPosition();
                setPlayerShadowPosition();
                // The first catch-up after landing uses the slow factor, so the car settles gently
                // onto desiredPos.
                isSlowCatchup = true;

                theGame.SoundManager.PlayPlayerLandSound();
                theGame.camera.Shake(CAM_SHAKE_LANE_MAX_X, CAM_SHAKE_LANE_MAX_Y, CAM_SHAKE_LANE_MAX_ROT, CAM_SHAKE_LANE_TIME);
            }
        }


        /// <summary>
        /// Sets the player's default position. Padding added for things like
        /// the gui.
        /// </summary>
        private void setPlayerPosition()
        {
            // Centres the car horizontally on the render width and rests its bottom CAR_Y_OFFSET
            // above the render bottom, then applies the road tilt as its rotation.
            currentCarX = (renderWidth / 2) - ((currentPlayerSprite.Width * playerScale) / 2);
            currentCarY = renderHeight - ((currentPlayerSprite.Height * playerScale) + CAR_Y_OFFSET);
            currentPlayerSprite.Position = new Vector2(currentCarX, currentCarY);
   
            currentPlayerSprite.Rotation = currentTiltRotation;    
        }

        private void setPlayerShadowPosition()
        {
            // Centres the shadow at its resting scale, whatever hops or jumps left behind.
            playerShadowX = (renderWidth / 2) - ((playerShadow.Width * scaleShadow) / 2);
            playerShadowY = viewportHeight - SHADOW_Y_OFFSET;
            playerShadow.Position = new Vector2(playerShadowX, playerShadowY);

            playerShadow.Scale = scaleShadow;
            playerShadow.Rotation = 0.0f;
        }

        /// <summary>
        /// Steer mode: while moving, left or right input shifts posx by turning × elapsed (300 per
        /// second, about 5 per frame at 60 fps) and shows the side sprite. With no input the normal
        /// sprite returns, and at speed 0 steering does nothing.
        /// </summary>
        private void HandleInputSteerMode(GameStateManagement.InputState input, GameTime gameTime)
        {
            //Get elapsed seconds
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (input.IsPlayerLeftSteer(theGame.PlayerIndex))
            {
                if (speed > 0)
                {
                    posx -= turning * elapsed;
                    currentPlayerSprite = playerLeft; 
                }
            }
            else if (input.IsPlayerRightSteer(theGame.PlayerIndex))
            {
                if (speed > 0)
                {
                    posx += turning * elapsed;
                    currentPlayerSprite = playerRight;
                }
            }
            else
            {
                currentPlayerSprite = playerNormal;
            }

            // The sprites above are assigned directly rather than through
            // ChangeCurrentPlayerSprite, so position and shadow are set afresh here.
            setPlayerPosition();
            setPlayerShadowPosition();
        }

        private void HandleInputLaneHopMode(GameStateManagement.InputState input, GameTime gameTime)
        {
            // Lane-hop input is ignored while any hop, jump or fall is running, so the animations
            // never overlap.
            if (isFalling || isJumping || isChangingLane)
            {
                return;
            }

            // Left and right can both be down in one frame; left then wins and right is not
            // read, so only one hop starts.
            if (input.IsPlayerLeft(theGame.PlayerIndex))
            {
                // A left hop needs a lane to the left of the current one; a right hop is limited
                // by the road's lane count.
                if (currentLane > (int)eLane.LEFT)
                {
                    LaneHopLeft();
                }
            }
            else if (input.IsPlayerRight(theGame.PlayerIndex))
            {
                if (currentLane < (theRoad.NumLanes - 1))
                {
                    LaneHopRight();
                }
            }   
            // If a hop started this frame, jumpUp returns at once because isChangingLane is set,
            // so a hop wins over a jump pressed at the same time.
            if (input.IsPlayerJump(theGame.PlayerIndex))
            {
                jumpUp();      
            }
            
            // During a hop or jump the sprite is left as it is. Otherwise it follows boost, then
            // brake, then normal, the same priority Update uses.
            if (!isChangingLane && !isJumping)
            {
                if (isBoosting)
                {
                    ChangeCurrentPlayerSprite(playerBoosting);
                }
                else if (isBraking)
                {
                    ChangeCurrentPlayerSprite(playerBraking);
                }
                else
                {
                    ChangeCurrentPlayerSprite(playerNormal);
                }
            }
        }

        /// <summary>
        /// Per-frame input step. It adjusts speed for a bump, throttle, brake or coasting, may
        /// start a boost, and clamps speed. It then advances worldPosition by the whole speed (not
        /// scaled by time), awards distance score, runs the lane-hop or steer handler, and checks
        /// for clean passes over the distance just covered.
        /// </summary>
        public void HandleInput(GameStateManagement.InputState input, GameTime gameTime)
        {
            //Get elapsed seconds
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            isBraking = false;

            // Position before this frame's move; the clean-pass check covers the span from here to
            // the new position.
            float prevPlayerWorldPosition = worldPosition;

            //For hitting a bump
            if (Math.Abs(lastDelta) > limit)
            {
                // On a bump, throttle and brake are ignored, and speed only falls while it is
                // above 3.
                if (speed > 3)
                {
                    speed -= DECELERATION_OFF_ROAD * elapsed;
                }
            }
            else if (currentPauseTime <= 0)
            {
                // Accelerate and Deccelerate

                if (input.IsPlayerAccelerate(theGame.PlayerIndex))
                {
                    // Pulling away from near standstill (speed 5 or less) plays a skid and puffs
                    // smoke at both wheels, placed by scaling the wheel pivots by the sprite
                    // scale.
                    if (speed <= 5)
                    {
                        theGame.SoundManager.PlayPlayerSkidSound();
                        theRoad.SmokeEffect1.Trigger(currentPlayerSprite.Position + (this.leftWheelOrigin * currentPlayerSprite.Scale));
                        theRoad.SmokeEffect2.Trigger(currentPlayerSprite.Position + (this.rightWheelOrigin * currentPlayerSprite.Scale));
                    }
                    // Example: with elapsed at 1/60 s, speed grows by about 0.17 per frame
                    // normally and about 0.33 while boosting.
                    speed += Acceleration * elapsed;

                    theGame.SoundManager.StartPlayerMotorSound();
                }
                else if (input.IsPlayerDecelerate(theGame.PlayerIndex))
                {
                    // Brake input is ignored in the air or mid-hop. Speed then keeps its value
                    // this frame, with no coasting loss either.
                    if (!isJumping && !isFalling && !isChangingLane)
                    {
                        isBraking = true;
                        // Hard braking from within 5 of the unboosted cap (20 or more at default
                        // settings) also skids and smokes.
                        if (speed >= this.maxSpeed - 5)
                        {
                            theGame.SoundManager.PlayPlayerSkidSound();
                            theRoad.SmokeEffect1.Trigger(currentPlayerSprite.Position + (this.leftWheelOrigin * currentPlayerSprite.Scale));
                            theRoad.SmokeEffect2.Trigger(currentPlayerSprite.Position + (this.rightWheelOrigin * currentPlayerSprite.Scale));
                        }
                        speed -= braking * elapsed;
                        theGame.SoundManager.StopPlayerMotorSound();
                    }
                }
                else
                {
                    theGame.SoundManager.StopPlayerMotorSound();
                    // Coasting loses 7 per second, so a car at 25 takes about 3.6 s to roll to a
                    // stop.
                    speed -= deceleration * elapsed;
                }
            }

            // A boost starts only when none is running and the HUD bar is full; Update then drains
            // the bar.
            if (!isBoosting && input.IsPlayerBoost(theGame.PlayerIndex))
            {
                if (theGame.GamePlayStateManager.HUD.BoostBar.IsFull)
                {
                    this.StartBoosting();
                }
            }
            

            //Make sure the speed is in the valid range, which is 0 and MaxSpeed
            speed = Math.Max(speed, 0);
            // The clamp keeps speed in 0..MaxSpeed. When a boost ends, this is what pulls speed
            // from up to 50 back to the normal cap.
            speed = Math.Min(speed, this.MaxSpeed);

            //Move the car according to the speed
            if (worldPosition + speed < maxPlayerWorldPosition)
            {
                // The position grows by the raw speed per call, not per second: at speed 25, 60
                // calls advance 1500 units.
                worldPosition += speed;
            }
            else
            {
                worldPosition = maxPlayerWorldPosition;
            }


            // Award score for distance
            if ((worldPosition - prevScoreWorldPosition) > 100)
            {
                // Example: starting at 10 with speed 25, the position reaches 135 after five
                // frames, the first gap above 100, so at that speed an award comes every fifth
                // frame. At most one award is given per frame.
                theGame.GamePlayStateManager.Score += Scores.positionScore;
                prevScoreWorldPosition = worldPosition;
            }

            //Execute steer mode if it's turned on
            if (isLaneHopMode)
            {
                HandleInputLaneHopMode(input, gameTime);
            }
            else
            {
                HandleInputSteerMode(input, gameTime);
            }


            // Check for clean passes / Near misses
            int worldPosStart = 0;
            int numPasses = 0;
            // A pass counts only when the car moved forward, is not already colliding with traffic
            // and is not invincible. Road.IsCleanPass fills listCarsPassed and reports how many
            // cars were passed.
            if (!theRoad.IsTrafficCollision && !this.isInvincible && this.worldPosition > prevPlayerWorldPosition)
            {
                listCarsPassed.Clear();
                if (theRoad.IsCleanPass(prevPlayerWorldPosition, this.worldPosition, out worldPosStart, out numPasses, listCarsPassed))
                {
                    // Passing three cars in one frame, outside a boost or jump, earns a fancy pass
                    // and adds 0.20 to the boost bar.
                    if (!isBoosting && !isJumping && !isFalling && numPasses == 3)
                    {
                        theGame.SoundManager.PlayApplauseSound();
                        // HUD messages are placed relative to the car: 600 to its left, and never
                        // above Y 400.
                        float x = currentPlayerSprite.Position.X - 600;
                        float y = Math.Max(400, currentPlayerSprite.Position.Y + 180);
                        theGame.GamePlayStateManager.HUD.AddFancyPassMessage(new Vector2(x, y));
                        theGame.GamePlayStateManager.HUD.AddSpecialBoostMessage();
                        theGame.GamePlayStateManager.HUD.BoostBar.Increment(0.20f);

                        if (theGame.GamePlayStateManager.HUD.BoostBar.IsFull && !this.IsBoosting && !isBoostReadyNotified)
                        {
                            theGame.GamePlayStateManager.HUD.AddBoostReadyMessage();
                            theGame.SoundManager.PlayBoostReadySound();
                            isBoostReadyNotified = true;
                        }
                    }
                    else if (!isBoosting && !isJumping && !isFalling && numPasses == 2)
                    {
                        // Two cars passed: it counts as a fancy pass only if they sit in adjacent
                        // lanes (the middle plus one side), one is in the player's current lane,
                        // and one is in the lane held before the last hop. Example: cars in LEFT
                        // and MID, with the player having hopped from MID to LEFT, satisfies both
                        // lane checks.
                        RoadItems.RoadItemInfo item1 = listCarsPassed[0];
                        RoadItems.RoadItemInfo item2 = listCarsPassed[1];

                        bool isSpecialCircumstance = false;
                        // A LEFT–RIGHT pair or two cars in the same lane is not special.
                        switch (item1.lane)
                        {
                            case RoadItems.eLane.LEFT:
                                isSpecialCircumstance = item2.lane == RoadItems.eLane.MID;
                                break;

                            case RoadItems.eLane.RIGHT:
                                isSpecialCircumstance = item2.lane == RoadItems.eLane.MID;
                                break;

                            case RoadItems.eLane.MID:
                                isSpecialCircumstance = (item2.lane == RoadItems.eLane.LEFT || item2.lane == RoadItems.eLane.RIGHT);
                                break;
                            default:
                                break;
                        }

                        if (isSpecialCircumstance)
                        {
                            isSpecialCircumstance = false;

                            // Next, one of the two cars must share the player's current lane.
                            switch (this.currentLane)
                            {
                                case (int)eLane.LEFT:
                                    isSpecialCircumstance = (item1.lane == RoadItems.eLane.LEFT || item2.lane == RoadItems.eLane.LEFT);
                                    break;

                                case (int)eLane.MID:
                                    isSpecialCircumstance = (item1.lane == RoadItems.eLane.MID || item2.lane == RoadItems.eLane.MID);
                                    break;

                                case (int)eLane.RIGHT:
                                    isSpecialCircumstance = (item1.lane == RoadItems.eLane.RIGHT || item2.lane == RoadItems.eLane.RIGHT);
                                    break;
                                default:
                                    break;
                            }

                            if (isSpecialCircumstance)
                            {
                                // laneBeforeHop keeps the value from whenever the last hop began,
                                // which need not be this frame.
                                switch (this.laneBeforeHop)
                                {
                                    case (int)eLane.LEFT:
                                        isSpecialCircumstance = (item1.lane == RoadItems.eLane.LEFT || item2.lane == RoadItems.eLane.LEFT);
                                        break;

                                    case (int)eLane.MID:
                                        isSpecialCircumstance = (item1.lane == RoadItems.eLane.MID || item2.lane == RoadItems.eLane.MID);
                                        break;

                                    case (int)eLane.RIGHT:
                                        isSpecialCircumstance = (item1.lane == RoadItems.eLane.RIGHT || item2.lane == RoadItems.eLane.RIGHT);
                                        break;
                                    default:
                                        break;
                                }
                            }

                            if (isSpecialCircumstance)
                            {
                                theGame.SoundManager.PlayApplauseSound();
                                float x = currentPlayerSprite.Position.X - 600;
                                float y = Math.Max(400, currentPlayerSprite.Position.Y + 180);
                                theGame.GamePlayStateManager.HUD.AddFancyPassMessage(new Vector2(x, y));
                                theGame.GamePlayStateManager.HUD.AddSpecialBoostMessage();
                                theGame.GamePlayStateManager.HUD.BoostBar.Increment(0.20f);

                                if (theGame.GamePlayStateManager.HUD.BoostBar.IsFull && !this.IsBoosting && !isBoostReadyNotified)
                                {
                                    theGame.GamePlayStateManager.HUD.AddBoostReadyMessage();
                                    theGame.SoundManager.PlayBoostReadySound();
                                    isBoostReadyNotified = true;
                                }
                            }
                        }
                    }

                    // Every clean pass, fancy or not, plays the pass sound, raises the count and
                    // the sound pitch, and shows the count message 100 below the car's Y (never
                    // above Y 400).
                    theGame.SoundManager.PlayCleanPassSound();
                    theGame.GamePlayStateManager.NumCleanPasses++;
                    theGame.SoundManager.IncCleanPassPitch();
                    float passX = currentPlayerSprite.Position.X - 600;
                    float passY = Math.Max(400, currentPlayerSprite.Position.Y + 100);
                    theGame.GamePlayStateManager.HUD.AddCleanPassMessage(theGame.GamePlayStateManager.NumCleanPasses, new Vector2(passX, passY));

                    // A near miss flagged by the road adds 0.02 to the bar, a tenth of a fancy
                    // pass. The flag is cleared after each clean pass, whether or not it was set.
                    if (theRoad.IsNearMiss)
                    {
                        theGame.SoundManager.PlayNearMissSound();
                        float nearMissX = currentPlayerSprite.Position.X + 250;
                        float nearMissY = Math.Max(400, currentPlayerSprite.Position.Y + 100);
                        theGame.GamePlayStateManager.HUD.AddNearMissMessage(new Vector2(nearMissX, nearMissY));
                        theGame.GamePlayStateManager.HUD.AddBoostMessage();
                        theGame.GamePlayStateManager.HUD.BoostBar.Increment(0.02f);
                        if (theGame.GamePlayStateManager.HUD.BoostBar.IsFull && !this.IsBoosting && !isBoostReadyNotified)
                        {
                            theGame.GamePlayStateManager.HUD.AddBoostReadyMessage();
                            theGame.SoundManager.PlayBoostReadySound();
                            isBoostReadyNotified = true;
                        }
                    }

                    theRoad.IsNearMiss = false;
                }
            }
        }

        /// <summary>
        /// Runs at most one animation per frame, in the order hop, jump, fall. With none running,
        /// the car and shadow are snapped to their resting spots.
        /// </summary>
        private void UpdateLaneHopMode(GameTime gameTime, float lastDelta, float limit, KeyboardState ks, float delta)
        {
            if (isChangingLane)
            {
                UpdateChangingLane(gameTime);
                return;
            }
 
            if (isJumping)
            {
                UpdateJump(gameTime);
                return;
            }
            
            if (isFalling)
            {
                UpdateFall(gameTime);    
                return;
            }
            
            if (!isChangingLane )
            {
                setPlayerPosition();
                setPlayerShadowPosition();
            }
        }

        private void UpdateSteerMode(GameTime gameTime, float lastDelta, float limit, KeyboardState ks, float delta)
        {
           
        }

        /// <summary>
        /// Updates the player's rotation when he's turning to the left or to the right, smoothing the change away when he's finished making a turn
        /// </summary>
        /// <param name="baseOffset">The base offset for this update cycle</param>
        private void UpdatePlayerTilt(float baseOffset)
        {
            bool hasRotationStalled = false;

            // An unchanged integer offset counts as the turn having stopped; the lean only decays
            // then.
            if (prevBaseOffset == (int)baseOffset)
            {
                hasRotationStalled = true;
            }

            // Adds this frame's change in the truncated offset to the running total.
            baseOffsetDiff = baseOffsetDiff + (((int)baseOffset) - prevBaseOffset);

            if (hasRotationStalled)
            {
                // Decay moves the total TILT_RESET_AMOUNT toward zero per stalled frame, or
                // straight to zero if it is closer than that. For example, 45 goes to 25, then 5,
                // then 0 over three stalled frames.
                if (baseOffsetDiff < 0)
                {
                    if (baseOffsetDiff <= -TILT_RESET_AMOUNT)
                    {
                        baseOffsetDiff = baseOffsetDiff + TILT_RESET_AMOUNT;
                    }
                    else
                    {
                        baseOffsetDiff = 0;
                    }
                }
                else if (baseOffsetDiff > 0)
                {
                    if (baseOffsetDiff >= TILT_RESET_AMOUNT)
                    {
                        baseOffsetDiff = baseOffsetDiff - TILT_RESET_AMOUNT;
                    }
                    else
                    {
                        baseOffsetDiff = 0;
                    }
                }
            }
            
            // The magnitude is capped at MAX_TILT_RANGE and mapped from 0..MAX_TILT_RANGE onto
            // 0..MAX_TILT_ROTATION. Results under 2 are zeroed so small drifts do not lean the
            // car, and the sign then follows the total.
            currentTiltRotation = Util.ScaleToRange(Math.Min(Math.Abs(baseOffsetDiff), MAX_TILT_RANGE), 0, MAX_TILT_RANGE, 0, MAX_TILT_ROTATION);
            
            if (currentTiltRotation < 2)
            {
                currentTiltRotation = 0;
            }

            if (baseOffsetDiff < 0)
            {
                currentTiltRotation = currentTiltRotation * -1; 
            }

            if (!isJumping && !isFalling && !isChangingLane)
            {
                // Skid and smoke fire only on the ground, when the lean reaches
                // MIN_TILT_SKID_AMOUNT and the car has travelled more than MIN_POS_SKID_GAP since
                // the last skid. The smoke uses the wheel on the side of the lean.
                if (Math.Abs(currentTiltRotation) >= MIN_TILT_SKID_AMOUNT && (worldPosition - lastSkidPos) > MIN_POS_SKID_GAP)
                {
                    theGame.SoundManager.PlayPlayerSkidSound();
                    if (currentTiltRotation < 0)
                    {        
                        theRoad.SmokeEffect1.Trigger(currentPlayerSprite.Position + (this.leftWheelOrigin * currentPlayerSprite.Scale));
                    }
                    else
                    {
                        theRoad.SmokeEffect1.Trigger(currentPlayerSprite.Position + (this.rightWheelOrigin * currentPlayerSprite.Scale));
                    }      
                    lastSkidPos = worldPosition;
                }

                // The lean pivots on the left wheel when negative and the right wheel otherwise,
                // and is applied to playerNormal here. setPlayerPosition later copies
                // currentTiltRotation onto whichever sprite is current.
                if (currentTiltRotation < 0)
                {
                    playerNormal.RotationOrigin = this.leftWheelOrigin;
                    playerNormal.Rotation = currentTiltRotation;               
                }
                else
                {
                    playerNormal.RotationOrigin = rightWheelOrigin;
                    playerNormal.Rotation = currentTiltRotation;
                }            
            }

            // Stored as an int so next frame's stall test compares whole offsets.
            prevBaseOffset = (int)baseOffset;
        }

        public float MaxSpeed
        {
            // Returns the boost cap while boosting. The setter changes only the unboosted cap,
            // which takes effect once no boost is running.
            get { return this.isBoosting ? Player.maxBoostSpeed : this.maxSpeed; }
            set { this.maxSpeed = value; }
        }

        public float WorldPosition
        {
            get { return this.worldPosition; }
            set { this.worldPosition = value; }
        }

        public float Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        public float Deceleration
        {
            get { return this.deceleration; }
            set { this.deceleration = value; }
        }

        public float Braking
        {
            get { return this.braking; }
            set { this.braking = value; }
        }

        public float Turning
        {
            get { return this.turning; }
            set { this.turning = value; }
        }

        public float Posx
        {
            // A value written during a hop is overwritten by the next UpdateChangingLane, which
            // recomputes posx from the hop's start and stop.
            get { return this.posx; }
            set { this.posx = value; }
        }

        public float CurrentCarX
        {
            get { return this.currentCarX; }
            set { this.currentCarX = value; }
        }


        public float CurrentCarY
        {
            get { return this.currentCarY; }
            set { this.currentCarY = value; }
        }

        public bool IsLaneHop
        {
            // Setting false makes UpdateCarPosition ignore new road positions and switches
            // HandleInput to steering.
            get { return this.isLaneHopMode; }
            set { this.isLaneHopMode = value; }
        }

        /// <summary>
        /// Menu drive-by: speed is pinned to the current cap, and the car advances and eases
        /// sideways toward desiredPos, with no input, hops, tilt or scoring.
        /// </summary>
        private void UpdateMenuMode(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            speed = IsBoosting ? maxBoostSpeed : maxSpeed;
            //Move the car according to the speed
            if (worldPosition + speed < maxPlayerWorldPosition)
            {
                worldPosition += speed;
            }
            else
            {
                worldPosition = maxPlayerWorldPosition;
            }

            if (isLaneHopMode)
            {
                if (!isChangingLane)
                {
                    // Same catch-up as in Update: each frame closes delta × factor × elapsed of
                    // the gap.
                    float delta = this.desiredPos - this.posx;
                    if (isSlowCatchup && Math.Abs(delta) < 0.5f)
                    {
                        isSlowCatchup = false;
                    }
                   
                    if (isSlowCatchup)
                    {
                        this.posx += delta * Player.posCatchupSpeedSlower * elapsed;
                    }
                    else
                    {
                        this.posx += delta * Player.posCatchupSpeedNormal * elapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Per-frame state step. It sets the motor pitch and stores the road's bump values for
        /// HandleInput. It then updates the tilt, picks the sprite, and runs down the throttle
        /// pause, the invincibility blink and the boost timer. Finally it advances the lane-hop
        /// animation, eases posx toward desiredPos and reports section progress to the HUD. In the
        /// menu state only UpdateMenuMode runs.
        /// </summary>
        public virtual void Update(GameTime gameTime, float lastDelta, float limit, float baseOffset)
        {
            if (theGame.GamePlayStateManager.currentState == GamePlayStateManager.GameState.InMenu)
            {
                // The player is just driving by during the menu portions of the game 
                UpdateMenuMode(gameTime);
                return;
            }
            
            // Example: with the counter at 30 and speed changed since the last call, the pitch
            // updates; at 31 it does not, even if speed changed. If speed is unchanged at a
            // multiple of 30, the update waits for the next multiple.
            if (prevspeed != this.speed && currentSpeedSoundCount % updateSpeedSoundEvery == 0)
            {
                theGame.SoundManager.SetMotorPitch(this.speed);
            }
            prevspeed = speed;
            currentSpeedSoundCount++;

            //Get the keyboard state
            KeyboardState ks = Keyboard.GetState();
            // Kept for HandleInput, which slows the car while the magnitude of lastDelta exceeds
            // limit.
            this.lastDelta = lastDelta;
            this.limit = limit;

            //Get elapsed seconds
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Tilt is computed before the sprite is chosen and positioned, so setPlayerPosition
            // applies this frame's lean.
            UpdatePlayerTilt(baseOffset);

            // Boost wins over braking; isBraking holds the value left by the latest HandleInput.
            if (isBoosting)
            {
                ChangeCurrentPlayerSprite(playerBoosting);
            }
            else if (isBraking)
            {
                ChangeCurrentPlayerSprite(playerBraking);
            }
            else
            {
                ChangeCurrentPlayerSprite(playerNormal);
            }

            // Counts down the throttle pause that starts with invincibility.
            if (currentPauseTime > 0)
            {
                currentPauseTime -= elapsed;
            }

            if (isInvincible)
            {
                currentInvincibleTime -= elapsed;
                if (currentInvincibleTime <= 0)
                {
                    // When invincibility ends, all three main sprites are made opaque, because
                    // blinking may have left a swapped-out sprite partly faded.
                    isInvincible = false;
                    alpha = 255;
                    currentInvincibleTime = 0;
                    currentFadeTime = 0;
                    currentPlayerSprite.SetAlpha(alpha);
                    playerNormal.SetAlpha(alpha);
                    playerBoosting.SetAlpha(alpha);
                    playerBraking.SetAlpha(alpha);
                }
                else
                {
                    currentFadeTime -= elapsed;
                    if (isFadingOut)
                    {
                        // Fade-out pass: currentFadeTime counts down from fadeTimeInit, so the
                        // ratio runs 1 to 0 and alpha falls from 255 toward 0 over 0.1 s; the two
                        // halves together make one blink of about 0.2 s.
                        alpha = (byte)MathHelper.Lerp(0, 255, currentFadeTime / fadeTimeInit);
                        if (currentFadeTime <= 0)
                        {
                            isFadingOut = false;
                            currentFadeTime = fadeTimeInit;
                        }
                    }
                    else
                    {
                        // Fade-in pass with the arguments swapped, so alpha rises from 0 toward
                        // 255 as the ratio runs 1 to 0; the byte cast truncates, e.g. a ratio of 0.5
                        // gives 127.
                        alpha = (byte)MathHelper.Lerp(255, 0, currentFadeTime / fadeTimeInit);
                        if (currentFadeTime <= 0)
                        {
                            isFadingOut = true;
                            currentFadeTime = fadeTimeInit;
                        }
                    }
                    // Only the current sprite gets the blink alpha this frame.
                    currentPlayerSprite.SetAlpha(alpha);
                }
            }

            if (isBoosting)
            {
                // The boost ends after BOOST_DURATION seconds of Update time, whatever the bar
                // level; the bar drains by boostDecrement per second meanwhile.
                currentBoostTime -= elapsed;
                theGame.GamePlayStateManager.HUD.BoostBar.Decrement(boostDecrement * elapsed);

                if (currentBoostTime <= 0)
                {
                    this.StopBoosting();
                }
            }

            if (isLaneHopMode)
            {
                UpdateLaneHopMode(gameTime, lastDelta, limit, ks, elapsed);
            }
            else
            {
                UpdateSteerMode(gameTime, lastDelta, limit, ks, elapsed);
            }

            if (isLaneHopMode)
            {
                // Skipped during a hop, because UpdateChangingLane sets posx itself then.
                if (!isChangingLane)
                {
                    float delta = this.desiredPos - this.posx;
                    // The slow catch-up that follows a landing ends once the gap is under 0.5.
                    // After that the normal factor keeps tracking desiredPos as it moves.
                    if (isSlowCatchup && Math.Abs(delta) < 0.5f)
                    {
                        isSlowCatchup = false;
                    }

                    if (isSlowCatchup)
                    {
                        this.posx += delta * Player.posCatchupSpeedSlower * elapsed;
                    }
                    else
                    {
                        this.posx += delta * Player.posCatchupSpeedNormal * elapsed;
                    }
                }  
            }
            

            // Progress wraps every section, so the level bar restarts after each checkpoint.
            sectionWorldPosition = worldPosition % Road.NUM_YWORLD_POSITIONS_PER_SECTION;
            theGame.GamePlayStateManager.HUD.LevelProgressBar.SetLogicalValue(sectionWorldPosition);
        }
    }
}
