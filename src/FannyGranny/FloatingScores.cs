/*
 * Spawns short-lived text sprites for in-game messages such as scores, passes, boosts and
 * checkpoints, each kind with its own font, scale, velocity, travel distance and fade timing. Each
 * public Add*Message call goes through a GetSize1FontSprite or GetSize2FontSprite helper, which
 * takes a pooled KickSprite from the TransientSprites base, colours it and attaches a font. The
 * sprite is then put into a move-and-fade or move-only mode. The base class's Update and Draw
 * animate the sprites until they report finished, and at that point IsFinishedCallback runs.
 * LoadContent must be called before any message is added, because the fonts are static and start
 * null.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BelnoTor;
using BezierCurves;
using ResourcePool;

namespace FannyGranny
{
    public class FloatingScores : TransientSprites
    {
        //fonts
        private static SpriteFont spriteFont1;
        /// <summary>
        /// spriteFont1 backs the Size1 helpers and spriteFont2 backs the Size2 helpers; both are
        /// static, so every instance shares them.
        /// </summary>
        private static SpriteFont spriteFont2;

        //numbers
        private Vector2 scoreMoveSpeed = new Vector2(0, -100);
        /// <summary>
        /// Each message kind has a speed and distance pair for its move mode. A negative Y moves
        /// text up the screen, since SpriteBatch Y grows downward; the checkpoint pair moves right
        /// and the clean-stage pair moves left.
        /// </summary>
        private Vector2 scoreMoveDistance = new Vector2(0, -300);
        private Vector2 boostMoveSpeed = new Vector2(0, -100);
        private Vector2 boostMoveDistance = new Vector2(0, -300);
        private Vector2 cleanPassMoveSpeed = new Vector2(0, -200);
        private Vector2 cleanPassMoveDistance = new Vector2(0, -600);
        /// <summary>
        /// The near-miss and fancy-pass speeds (800 and 1200) exceed their distances (150 and 100),
        /// while the boost-ready, high-score and clean-pass-bonus pairs travel 2500.
        /// </summary>
        private Vector2 nearMissMoveSpeed = new Vector2(0, -800);
        private Vector2 nearMissMoveDistance = new Vector2(0, -150);
        private Vector2 fancyPassMoveSpeed = new Vector2(0, -1200);
        private Vector2 fancyPassMoveDistance = new Vector2(0, -100);
        private Vector2 checkpointMoveSpeed = new Vector2(800, 0);
        private Vector2 checkpointMoveDistance = new Vector2(2500, 0);
        private Vector2 cleanStageMoveSpeed = new Vector2(-800, 0);
        private Vector2 cleanStageMoveDistance = new Vector2(-3000, 0);
        private Vector2 specialPickupMoveSpeed = new Vector2(0, -100);
        private Vector2 specialPickupMoveDistance = new Vector2(0, -300);
        private Vector2 boostReadyMoveSpeed = new Vector2(0, -800);
        private Vector2 boostReadyMoveDistance = new Vector2(0, -2500);
        private Vector2 highScoreMoveSpeed = new Vector2(0, -800);
        private Vector2 highScoreMoveDistance = new Vector2(0, -2500);
        private Vector2 cleanPassBonusMoveSpeed = new Vector2(0, -1000);
        private Vector2 cleanPassBonusMoveDistance = new Vector2(0, -2500);
        private Vector2 collectorMoveSpeed = new Vector2(0, -200);
        private Vector2 collectorMoveDistance = new Vector2(0, -600);
        
        /// <summary>
        /// The scale for most position-based messages; the centred banners, clean-stage and
        /// checkpoint messages pass their own scales.
        /// </summary>
        private const float SCALE_1 = 0.5f;

        /// <summary>
        /// Per-kind fade settings, passed to InitModeMoveAndFadeToFinish in this order: increment,
        /// fade delay, initial fade delay, initial move delay. The order of the last two is the
        /// reverse of the constant names' order here.
        /// </summary>
        private const int SCORE_FADE_INCREMENT = 5;
        private const float SCORE_FADE_DELAY = 0.05f;
        private const float SCORE_INITIAL_MOVE_DELAY = 0f;
        private const float SCORE_INITIAL_FADE_DELAY = 0.01f;

        private const int BOOST_FADE_INCREMENT = 5;
        private const float BOOST_FADE_DELAY = 0.05f;
        private const float BOOST_INITIAL_MOVE_DELAY = 0f;
        private const float BOOST_INITIAL_FADE_DELAY = 0.01f;

        private const int CLEAN_PASS_FADE_INCREMENT = 8;
        private const float CLEAN_PASS_FADE_DELAY = 0.05f;
        private const float CLEAN_PASS_INITIAL_MOVE_DELAY = 0f;
        private const float CLEAN_PASS_INITIAL_FADE_DELAY = 0.01f;

        private const int NEAR_MISS_FADE_INCREMENT = 8;
        private const float NEAR_MISS_FADE_DELAY = 0.05f;
        /// <summary>
        /// Non-zero initial move delays appear only on near-miss (0.5), fancy-pass (0.75) and the
        /// three centred banners (0.80).
        /// </summary>
        private const float NEAR_MISS_INITIAL_MOVE_DELAY = 0.5f;
        private const float NEAR_MISS_INITIAL_FADE_DELAY = 0.01f;

        private const int FANCY_PASS_FADE_INCREMENT = 8;
        private const float FANCY_PASS_FADE_DELAY = 0.05f;
        private const float FANCY_PASS_INITIAL_MOVE_DELAY = 0.75f;
        private const float FANCY_PASS_INITIAL_FADE_DELAY = 0.01f;

        /// <summary>
        /// Checkpoint and clean-stage use an increment of 1, the smallest here, against 3 to 8 for
        /// the other kinds.
        /// </summary>
        private const int CHECKPOINT_FADE_INCREMENT = 1;
        private const float CHECKPOINT_FADE_DELAY = 0.05f;
        private const float CHECKPOINT_INITIAL_MOVE_DELAY = 0f;
        private const float CHECKPOINT_INITIAL_FADE_DELAY = 0.01f;

        private const int CLEAN_STAGE_FADE_INCREMENT = 1;
        private const float CLEAN_STAGE_FADE_DELAY = 0.05f;
        private const float CLEAN_STAGE_INITIAL_MOVE_DELAY = 0f;
        private const float CLEAN_STAGE_INITIAL_FADE_DELAY = 0.01f;

        private const int SPECIAL_PICKUP_FADE_INCREMENT = 5;
        private const float SPECIAL_PICKUP_FADE_DELAY = 0.05f;
        private const float SPECIAL_PICKUP_INITIAL_MOVE_DELAY = 0f;
        private const float SPECIAL_PICKUP_INITIAL_FADE_DELAY = 0.01f;

        private const int BOOST_READY_FADE_INCREMENT = 3;
        private const float BOOST_READY_FADE_DELAY = 0.10f;
        private const float BOOST_READY_INITIAL_MOVE_DELAY = 0.80f;
        private const float BOOST_READY_INITIAL_FADE_DELAY = 0.01f;

        private const int HIGH_SCORE_FADE_INCREMENT = 3;
        private const float HIGH_SCORE_FADE_DELAY = 0.10f;
        private const float HIGH_SCORE_INITIAL_MOVE_DELAY = 0.80f;
        private const float HIGH_SCORE_INITIAL_FADE_DELAY = 0.01f;

        private const int CLEAN_PASS_BONUS_FADE_INCREMENT = 3;
        private const float CLEAN_PASS_BONUS_FADE_DELAY = 0.10f;
        private const float CLEAN_PASS_BONUS_INITIAL_MOVE_DELAY = 0.80f;
        private const float CLEAN_PASS_BONUS_INITIAL_FADE_DELAY = 0.01f;

        private const int COLLECTOR_FADE_INCREMENT = 8;
        private const float COLLECTOR_FADE_DELAY = 0.05f;
        private const float COLLECTOR_INITIAL_MOVE_DELAY = 0f;
        private const float COLLECTOR_INITIAL_FADE_DELAY = 0.01f;

        /// <summary>
        /// The palette for GetRandomColour. The first four entries multiply a named colour by 3,
        /// and XNA clamps each channel to the byte range.
        /// </summary>
        private static Color[] arrColours = new Color[] 
        { Color.Red*3, Color.Yellow * 3, Color.Orange * 3, Color.Green * 3, new Color(255,215,0), new Color(0,255,127), 
            new Color(0,255,255), new Color(255,0,255), new Color(255,20,147)};

        //curve pool
        private Pool<QuadBezierCurveController> curvePool = new Pool<QuadBezierCurveController>(null, PoolConstants.floatingScoresCapacity, true);
       
        /// <summary>
        /// The base constructor sizes the sprite pool from PoolCapacity before this body runs.
        /// </summary>
        public FloatingScores(Rectangle clientRect, Game theGame):base(clientRect, theGame)
        {

        }

        /// <summary>
        /// Next(Length) returns 0 to Length-1, so each of the nine palette entries is equally
        /// likely.
        /// </summary>
        private Color GetRandomColour()
        {
            return arrColours[Game1.rnd.Next(arrColours.Length)];
        }

        /// <summary>
        /// The three Size1 overloads differ in text type and in whether the colour is random or
        /// given. All of them use layer depth 0 and the id "FloatingScore" when taking a sprite
        /// from the pool.
        /// </summary>
        private KickSprite GetSize1FontSprite(Vector2 pos, StringBuilder text, float scale)
        {
            KickSprite ks = base.Add(pos, text, 0, "FloatingScore", GetRandomColour(), scale);
            ks.SpriteFont = spriteFont1;
            return ks;
        }

        private KickSprite GetSize1FontSprite(Vector2 pos, string text, float scale)
        {
            KickSprite ks = base.Add(pos, text, 0, "FloatingScore", GetRandomColour(), scale);
            ks.SpriteFont = spriteFont1;
            return ks;
        }

        private KickSprite GetSize1FontSprite(Vector2 pos, StringBuilder text, float scale, Color colour)
        {
            KickSprite ks = base.Add(pos, text, 0f, "FloatingScore", colour, scale);
            ks.SpriteFont = spriteFont1;
            return ks;
        }

        /// <summary>
        /// The Size2 counterparts attach spriteFont2 and always use a random colour.
        /// </summary>
        private KickSprite GetSize2FontSprite(Vector2 pos, StringBuilder text, float scale)
        {
            KickSprite ks = base.Add(pos, text, 0, "FloatingScore", GetRandomColour(), scale);
            ks.SpriteFont = spriteFont2;
            return ks;
        }

        private KickSprite GetSize2FontSprite(Vector2 pos, string text, float scale)
        {
            KickSprite ks = base.Add(pos, text, 0f, "FloatingScore", GetRandomColour(), scale);
            ks.SpriteFont = spriteFont2;
            return ks;
        }

        /// <summary>
        /// Centres the text in a 1380 by 820 area, then raises it by 100. A measured width of 400
        /// at scale 0.6 becomes 240, so x = (1380-240)*0.5 = 570. The measure uses spriteFont2 and
        /// the same scale as the sprite built by GetSize2FontSprite, so the computed position
        /// matches the drawn width.
        /// </summary>
        public void AddCleanPassBonusMessage(StringBuilder text)
        {
            float SCALE = 0.6f;
            Vector2 v = spriteFont2.MeasureString(text) * SCALE;

            float x = (1380f - v.X) * 0.5f;
            float y = (820f - v.Y) * 0.5f;
            y -= 100;

            Vector2 pos = new Vector2(x, y);
            KickSprite ks = GetSize2FontSprite(pos, text, SCALE);
            ks.InitModeMoveAndFadeToFinish(cleanPassBonusMoveSpeed, cleanPassBonusMoveDistance, CLEAN_PASS_BONUS_FADE_INCREMENT, CLEAN_PASS_BONUS_FADE_DELAY,
                        CLEAN_PASS_BONUS_INITIAL_FADE_DELAY, CLEAN_PASS_BONUS_INITIAL_MOVE_DELAY);
        }

        /// <summary>
        /// Uses the same centring as AddCleanPassBonusMessage, with string text and the boost-ready
        /// timing.
        /// </summary>
        public void AddBoostReadyMessage(string text)
        {
            float SCALE = 0.6f;
            Vector2 v = spriteFont2.MeasureString(text) * SCALE;

            float x = (1380f - v.X) * 0.5f;
            float y = (820f - v.Y) * 0.5f;
            y -= 100;

            Vector2 pos = new Vector2(x, y);
            KickSprite ks = GetSize2FontSprite(pos, text, SCALE);
            ks.InitModeMoveAndFadeToFinish(boostReadyMoveSpeed, boostReadyMoveDistance, BOOST_READY_FADE_INCREMENT, BOOST_READY_FADE_DELAY,
                        BOOST_READY_INITIAL_FADE_DELAY, BOOST_READY_INITIAL_MOVE_DELAY);
        }

        /// <summary>
        /// Uses the same centring again; only the move and fade settings differ.
        /// </summary>
        public void AddNewHighScoreMessage(string text)
        {
            float SCALE = 0.6f;
            Vector2 v = spriteFont2.MeasureString(text) * SCALE;

            float x = (1380f - v.X) * 0.5f;
            float y = (820f - v.Y) * 0.5f;
            y -= 100;

            Vector2 pos = new Vector2(x, y);
            KickSprite ks = GetSize2FontSprite(pos, text, SCALE);
            ks.InitModeMoveAndFadeToFinish(highScoreMoveSpeed, highScoreMoveDistance, HIGH_SCORE_FADE_INCREMENT, HIGH_SCORE_FADE_DELAY,
                        HIGH_SCORE_INITIAL_FADE_DELAY, HIGH_SCORE_INITIAL_MOVE_DELAY);
        }

        /// <summary>
        /// Position-based messages place the text exactly at pos; this one uses the Size2 font.
        /// </summary>
        public void AddSpecialPickupMessage(Vector2 pos, StringBuilder text)
        {
            KickSprite ks = GetSize2FontSprite(pos, text, SCALE_1);
            ks.InitModeMoveAndFadeToFinish(specialPickupMoveSpeed, specialPickupMoveDistance, SPECIAL_PICKUP_FADE_INCREMENT, SPECIAL_PICKUP_FADE_DELAY,
                           SPECIAL_PICKUP_INITIAL_FADE_DELAY, SPECIAL_PICKUP_INITIAL_MOVE_DELAY);
        }

        /// <summary>
        /// Score text uses the smaller font at SCALE_1, with speed 100 and distance 300.
        /// </summary>
        public void AddScoreMessage(Vector2 pos, StringBuilder text)
        {
            KickSprite ks = GetSize1FontSprite(pos, text, SCALE_1);
            ks.InitModeMoveAndFadeToFinish(scoreMoveSpeed, scoreMoveDistance, SCORE_FADE_INCREMENT, SCORE_FADE_DELAY, 
                SCORE_INITIAL_FADE_DELAY, SCORE_INITIAL_MOVE_DELAY);
        }

        /// <summary>
        /// AddSpecialBoostMessage below shares this timing and differs only in using spriteFont2.
        /// </summary>
        public void AddBoostMessage(Vector2 pos, string text)
        {
            KickSprite ks = GetSize1FontSprite(pos, text, SCALE_1);
            ks.InitModeMoveAndFadeToFinish(boostMoveSpeed, boostMoveDistance, BOOST_FADE_INCREMENT, BOOST_FADE_DELAY,
                           BOOST_INITIAL_FADE_DELAY, BOOST_INITIAL_MOVE_DELAY);
        }

        public void AddSpecialBoostMessage(Vector2 pos, string text)
        {
            KickSprite ks = GetSize2FontSprite(pos, text, SCALE_1);
            ks.InitModeMoveAndFadeToFinish(boostMoveSpeed, boostMoveDistance, BOOST_FADE_INCREMENT, BOOST_FADE_DELAY,
                           BOOST_INITIAL_FADE_DELAY, BOOST_INITIAL_MOVE_DELAY);
        }

        public void AddCleanPassMessage(Vector2 pos, StringBuilder text)
        {
            KickSprite ks = GetSize1FontSprite(pos, text, SCALE_1);
            ks.InitModeMoveAndFadeToFinish(cleanPassMoveSpeed, cleanPassMoveDistance, CLEAN_PASS_FADE_INCREMENT, CLEAN_PASS_FADE_DELAY,
                        CLEAN_PASS_INITIAL_FADE_DELAY, CLEAN_PASS_INITIAL_MOVE_DELAY);
        }

        public void AddCleanStageMessage(Vector2 pos, StringBuilder text)
        {
            // Clean-stage text is drawn at scale 0.9, moves left by 3000, and fades by the
            // smallest increment.
            KickSprite ks = GetSize1FontSprite(pos, text, 0.9f);
            ks.InitModeMoveAndFadeToFinish(cleanStageMoveSpeed, cleanStageMoveDistance, CLEAN_STAGE_FADE_INCREMENT, CLEAN_STAGE_FADE_DELAY,
                        CLEAN_STAGE_INITIAL_FADE_DELAY, CLEAN_STAGE_INITIAL_MOVE_DELAY);
        }

        public void AddFancyPassMessage(Vector2 pos, StringBuilder text)
        {
            // Fancy-pass text waits 0.75 before moving, then covers its short distance at high
            // speed.
            KickSprite ks = GetSize1FontSprite(pos, text, FANCY_PASS_INITIAL_MOVE_DELAY);
            ks.InitModeMoveAndFadeToFinish(fancyPassMoveSpeed, fancyPassMoveDistance, FANCY_PASS_FADE_INCREMENT, FANCY_PASS_FADE_DELAY,
                        FANCY_PASS_INITIAL_FADE_DELAY, FANCY_PASS_INITIAL_MOVE_DELAY);
        }

        public void AddNearMissMessage(Vector2 pos, StringBuilder text)
        {
            // Near-miss text waits 0.5 before moving, then covers 150 at speed 800.
            KickSprite ks = GetSize1FontSprite(pos, text, FANCY_PASS_INITIAL_MOVE_DELAY);
            ks.InitModeMoveAndFadeToFinish(nearMissMoveSpeed, nearMissMoveDistance, NEAR_MISS_FADE_INCREMENT, NEAR_MISS_FADE_DELAY,
                        NEAR_MISS_INITIAL_FADE_DELAY, NEAR_MISS_INITIAL_MOVE_DELAY);
        }

        /// <summary>
        /// Centres the text like the banner messages, but measures it with spriteFont1 to match the
        /// Size1 sprite it creates.
        /// </summary>
        public void AddCollectorMessage(StringBuilder text)
        {
            float SCALE = FANCY_PASS_INITIAL_MOVE_DELAY;
            Vector2 v = spriteFont1.MeasureString(text) * SCALE;

            float x = (1380f - v.X) * 0.5f;
            float y = (820f - v.Y) * 0.5f;
            y -= 100;

            Vector2 pos = new Vector2(x, y);
            KickSprite ks = GetSize1FontSprite(pos, text, SCALE);
            ks.InitModeMoveAndFadeToFinish(collectorMoveSpeed, collectorMoveDistance, COLLECTOR_FADE_INCREMENT, COLLECTOR_FADE_DELAY,
                        COLLECTOR_INITIAL_FADE_DELAY, COLLECTOR_INITIAL_MOVE_DELAY);
        }

        public void AddCheckpointMessage(Vector2 pos, StringBuilder text)
        {
            KickSprite ks = GetSize1FontSprite(pos, text, 0.9f);
            // Uses a move-only mode: the text slides right by 2500 with no fade step.
            ks.InitModeMoveToFinish(checkpointMoveSpeed, checkpointMoveDistance, CHECKPOINT_INITIAL_MOVE_DELAY);
        }
        
        /// <summary>
        /// The TransientSprites constructor reads this before this class's constructor body runs,
        /// so it must not depend on values set there.
        /// </summary>
        public override int PoolCapacity
        {
            get { return PoolConstants.floatingScoresCapacity; }
        }


        /// <summary>
        /// Runs from the base Update just before the sprite goes back to its pool. If the sprite
        /// has a move controller, it is returned to curvePool; the cast requires a
        /// QuadBezierCurveController and throws InvalidCastException for any other type.
        /// </summary>
        protected override void IsFinishedCallback(KickSprite ks)
        {
            if (ks.MoveController != null)
            {
                curvePool.Return((QuadBezierCurveController)ks.MoveController);
            }
        }

        /// <summary>
        /// The font, texture and frame overrides return null or zero because the text Add overloads
        /// used here do not read them; each sprite carries its own font instead.
        /// </summary>
        public override SpriteFont SpriteFont
        {
            get { return null; }
        }

        public override Texture2D Texture
        {
            get { return null; }
        }

        public override Point FrameDimensions
        {
            get { return Point.Zero; }
        }

        public override int NumFramesToAnimate
        {
            get { return 0; }
        }

        public override Point SheetDimensions
        {
            get { return Point.Zero; }
        }

        /// <summary>
        /// Loads both fonts into the static fields that every instance shares.
        /// </summary>
        public override void LoadContent()
        {
            //fonts
            spriteFont1 = this.theGame.Content.Load<SpriteFont>("fonts/plump_white_small");
            spriteFont2 = this.theGame.Content.Load<SpriteFont>("fonts/plump_white");
        }

        /// <summary>
        /// Read only by the texture-based Add(pos, layerDepth, id) overload.
        /// </summary>
        public override int AnimateSpeed
        {
            get { return 0; }
        }
    }
}
