/*
 * Draws the in-game heads-up display over gameplay and turns scoring events into points and
 * floating text. Gameplay code calls the Add...Message methods when something happens. Many of
 * them add points to the state manager's Score, write the text into a reused StringBuilder and
 * pass it to FloatingScores to show. Update advances the bars, timers and text effects, and Draw
 * reads time, score, clean passes and level each frame and lays them out through a zoomed camera
 * matrix. Both do nothing while the main menu is shown or the game is paused, so effect countdowns
 * freeze then. Update caches the boost bar position and Draw caches the score position, and later
 * messages are placed relative to them.
 */
namespace FannyGranny
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;

	using MatrixTransformCamera;

	public class HUD
	{
		/// <summary>
		/// Ring of 20 buffers for score popups, so consecutive AddScoreMessage calls get different
		/// builders; the 21st call rewrites the builder handed out by the 1st. The arrays are
		/// static, so every HUD instance shares them, and the constructor fills them.
		/// </summary>
		private static StringBuilder[] sbScore = new StringBuilder[BUFFER_SIZE];
		private static StringBuilder[] sbCleanPass = new StringBuilder[BUFFER_SIZE];
		/// <summary>
		/// Single buffers, each rewritten in place by its one message type, so a new message of
		/// that type rewrites the same builder that earlier messages were given.
		/// </summary>
		private static StringBuilder sbCleanStage = new StringBuilder(30);
		private static StringBuilder sbCleanPassBonus = new StringBuilder(30);
		private static StringBuilder sbFancyPass = new StringBuilder(30);
		private static StringBuilder sbNearMiss = new StringBuilder(30);
		private static StringBuilder sbCollector = new StringBuilder(30);
		private static StringBuilder sbBoostCollector = new StringBuilder(30);
		private static StringBuilder sbCheckpoint = new StringBuilder(30);
		private static StringBuilder sbSpecialPickup = new StringBuilder(30);

		/// <summary>
		/// Buffers rewritten by Draw on every frame for the clocks, the score, the clean pass count
		/// and the level.
		/// </summary>
		private static StringBuilder sbTimeRemaining = new StringBuilder(30);
		private static StringBuilder sbMainScore = new StringBuilder(30);
		private static StringBuilder sbTimeTotal = new StringBuilder(30);

		private static StringBuilder sbCp1 = new StringBuilder(30);
		private static StringBuilder sbCp2 = new StringBuilder(30);
		private static StringBuilder sbLevel = new StringBuilder(30);
		

		/// <summary>
		/// scale1 is for labels, scale2 for the remaining-time clock and HURRY UP, scale3 for total
		/// time and score, and scale4 for the clean pass and level row at the bottom.
		/// </summary>
		private const float scale1 = 0.5f;
		private const float scale2 = 0.5f;
		private const float scale3 = 0.28f;
		private const float scale4 = 0.44f;

		/// <summary>
		/// Labels sit at offsetY1 and their values 20 units below at offsetY2, in camera
		/// coordinates before the HudScale zoom.
		/// </summary>
		private const float offsetY1 = 0f;
		private const float offsetY2 = 20f;

		private const float offsetTotalTimeLabelX = 10f;
		private const float offsetScoreLabelX = 10f;

		private const string LABEL_TIME = "TIME";
		private const string LABEL_TOTAL_TIME = "TOTAL TIME";
		private const string LABEL_SCORE = "SCORE";

		private const string MSG_GAME_OVER = "GAME OVER";
		/// <summary>
		/// Parameters fed to the GAME OVER zoom-rotate-grow-shrink effect in LoadContent.
		/// </summary>
		private const float zoomTimeGameOver = 2f;
		private const float rotateTimeGameOver = 0.5f;
		private const float rotateTimeTotalGameOver = 2f;
		private const float startZoomGameOver = 40f;
		private const float endZoomGameOver = 1f;
		private const float growZoomTimeGameOver = 0.25f;
		private const float growEndZoomGameOver = 1.125f;

		private const float growZoomTime = 0.25f;

		private const string MSG_HURRY_UP = "HURRY UP!";
		private const int Y_HURRY_UP = 160;
		private const float TIME_HURRY_UP = 2f;
		private const string MSG_GO = "GO!";
		private const int Y_GO = 240;
		private const float TIME_GO = 2f;

		/// <summary>
		/// Pulses the remaining-time clock between scale 1 and 2, a quarter second each way; -1
		/// means no limit on the number of swings. It only moves while low-time mode has activated
		/// it. The RT_ constants below hold the same values.
		/// </summary>
		private ZoomHelper rtZoomHelper = new ZoomHelper(0.25f, 1f, 2f, true, -1);
		private const int RT_NUM_ZOOMS = -1;
		private const float RT_ZOOM_START = 1f;
		private const float RT_ZOOM_END = 2f;
		private const float RT_ZOOM_TIME = 0.25f;

		private const int BUFFER_SIZE = 20;


		private CameraWrapper camera;
		private Game1 theGame;
		private SpriteFont fontLarge;
		private SpriteFont fontSmall;
		private SpriteBatch spriteBatch;

		private BoostBar boostBar;
		private GameLevelProgressBar levelProgressBar;
		private TextEffects txeHurryUp;
		private TextEffects txeGo;
		private TextEffects txeEffectsGameOver;
		private FloatingScores floatingScores;
		private PopOutAlien popOutAlien;

		/// <summary>
		/// Seconds left to show HURRY UP and GO!; Update counts them down, and each effect is
		/// updated and drawn only while its value is positive.
		/// </summary>
		private float currentTimeHurryUp;
		private float currentTimeGo;

		private bool isLowTime;
		private bool isGameOver;

		/// <summary>
		/// Running counters that pick ring buffer slots through modulo BUFFER_SIZE.
		/// </summary>
		private int ciScore;
		private int ciCleanPass;

		/// <summary>
		/// Set by Draw, so these properties reflect the last drawn frame.
		/// </summary>
		private int minutesRemaining;
		private int secondsRemaining;

		/// <summary>
		/// scorePos is the top-left of the score digits from the last Draw, and boostBarPos is the
		/// bar position from the last Update; both stay zero until those run.
		/// </summary>
		private Vector2 scorePos;
		private Vector2 boostBarPos;

		public int MinutesRemaining
		{
			get
			{
				return minutesRemaining;
			}
		}

		public int SecondsRemaining
		{
			get
			{
				return secondsRemaining;
			}
		}
	
		public bool IsLowTime
		{
			get
			{
				return isLowTime;
			}
		}

		public bool IsGameOver
		{
			get
			{
				return isGameOver;
			}
			set
			{
				isGameOver = value;
			}
		}

		public BoostBar BoostBar
		{
			get
			{
				return boostBar;
			}
		}

		public GameLevelProgressBar LevelProgressBar
		{
			get
			{
				return levelProgressBar;
			}
		}

		/// <summary>
		/// The camera covers exactly the viewport and is zoomed by the game's HudScale, so layout
		/// uses fixed viewport coordinates and is scaled as it is drawn. LoadContent must run
		/// before Update or Draw, because fonts and effect text are set up there.
		/// </summary>
		public HUD(Game1 theGame)
		{
			this.theGame = theGame;

			camera = new CameraWrapper();
			camera.CameraWidth = Game1.viewportWidth;
			camera.CameraHeight = Game1.viewportHeight;
			camera.PlayfieldWidth = Game1.viewportWidth;
			camera.PlayfieldHeight = Game1.viewportHeight;
			camera.Reset();

			boostBar = new BoostBar(theGame);
			levelProgressBar = new GameLevelProgressBar(theGame);

			camera.Zoom = theGame.HudScale;
			spriteBatch = new SpriteBatch(theGame.GraphicsDevice);

			txeHurryUp = new TextEffects(theGame);
			txeGo = new TextEffects(theGame);
			txeEffectsGameOver = new TextEffects(theGame);

			Rectangle viewPortRect = new Rectangle(0, 0, Game1.viewportWidth, Game1.viewportHeight);
			floatingScores = new FloatingScores(viewPortRect, theGame);
			popOutAlien = new PopOutAlien(viewPortRect, theGame);

			for (int i = 0; i < BUFFER_SIZE; i++)
			{
				sbScore[i] = new StringBuilder(30);
				sbCleanPass[i] = new StringBuilder(30);
			}
		}

		public void ShowPopOutAlien()
		{
			popOutAlien.Start(null, true);
		}

		/// <summary>
		/// Takes the next ring slot, formats "+ score" and adds the points to the running score. It
		/// floats the text from a point offset from where the score was last drawn. For example,
		/// ciScore 23 selects buffer 3.
		/// </summary>
		public void AddScoreMessage(int score)
		{
			StringBuilder tempString = sbScore[ciScore % BUFFER_SIZE];
			ciScore++;

			SetString("+ {0}", score, tempString);
			theGame.GamePlayStateManager.Score += score;

			floatingScores.AddScoreMessage(scorePos + new Vector2(startZoomGameOver, 200f), tempString);
		}

		public void AddSpecialPickupMessage(int score, Vector2 pos)
		{
			SetString("+ {0}", score, sbSpecialPickup);
			theGame.GamePlayStateManager.Score += score;

			floatingScores.AddSpecialPickupMessage(pos, sbSpecialPickup);
		}

		public void AddNewHighScoreMessage()
		{
			floatingScores.AddNewHighScoreMessage("NEW HIGH SCORE!");
		}

		public void AddBoostReadyMessage()
		{
			floatingScores.AddBoostReadyMessage("BOOST READY!");
		}

		/// <summary>
		/// Shows the alien and the text only; no points are added here.
		/// </summary>
		public void AddCleanPassBonusMessage(int n)
		{
			popOutAlien.Start(null, true);
			SetString("{0} CLEAN PASSES!", n, sbCleanPassBonus);
			floatingScores.AddCleanPassBonusMessage(sbCleanPassBonus);
		}

		public void AddSpecialBoostMessage()
		{
			floatingScores.AddSpecialBoostMessage(boostBarPos + new Vector2(-260, -100), "+BOOST 20%");
		}

		public void AddBoostMessage()
		{
			floatingScores.AddBoostMessage(boostBarPos + new Vector2(100, -40.0f), "+BOOST");
		}

		/// <summary>
		/// Has its own ring, so up to 20 clean pass messages keep distinct text; no points are
		/// added.
		/// </summary>
		public void AddCleanPassMessage(int nCleanPasses, Vector2 pos)
		{
			StringBuilder tempString = sbCleanPass[ciCleanPass % BUFFER_SIZE];
			ciCleanPass++;

			SetString("Clean Pass x {0}", nCleanPasses, tempString);

			floatingScores.AddCleanPassMessage(pos, tempString);
		}

		/// <summary>
		/// Awards Scores.fancyPassScore, shows the alien and floats a two-line message at pos.
		/// </summary>
		public void AddFancyPassMessage(Vector2 pos)
		{
			popOutAlien.Start(null, true);
			int score = Scores.fancyPassScore;

			theGame.GamePlayStateManager.Score += score;

			SetString("FANCY PASS!\n + {0}", score, sbFancyPass);
			floatingScores.AddFancyPassMessage(pos, sbFancyPass);
		}

		public void AddNearMissMessage(Vector2 pos)
		{
			int score = Scores.nearMissScore;
			theGame.GamePlayStateManager.Score += score;

			SetString("NEAR MISS!\n + {0}", score, sbNearMiss);
			floatingScores.AddNearMissMessage(pos, sbNearMiss);
		}

		/// <summary>
		/// Points scale with the count: collecting 3 gives 3 × collectorScore, and 0 gives no
		/// points though the message still shows.
		/// </summary>
		public void AddCollectorMessage(int numcollected)
		{
			int score = Scores.collectorScore * numcollected;
			theGame.GamePlayStateManager.Score += score;

			SetString("Collector\n + {0}", score, sbCollector);
			floatingScores.AddCollectorMessage(sbCollector);
		}

		/// <summary>
		/// Works like AddCollectorMessage but with boostCollectorScore and its own buffer, and it
		/// goes through FloatingScores' collector message too.
		/// </summary>
		public void AddBoostCollectorMessage(int numcollected)
		{
			int score = Scores.boostCollectorScore * numcollected;
			theGame.GamePlayStateManager.Score += score;

			SetString("Goosing!\n + {0}", score, sbBoostCollector);
			floatingScores.AddCollectorMessage(sbBoostCollector);
		}

		/// <summary>
		/// The checkpoint bonus is multiplied by the current clean pass count, with a floor of one:
		/// 3 clean passes give 3 × checkpointScore, and 0 give checkpointScore once.
		/// </summary>
		public void AddCheckpointMessage(Vector2 pos)
		{
			int numCleanPasses = theGame.GamePlayStateManager.NumCleanPasses;

			int score = Scores.checkpointScore;
			int actualScore = numCleanPasses > 0 ? numCleanPasses * score : score;

			theGame.GamePlayStateManager.Score += actualScore;

			SetString("CHECKPOINT BONUS + {0}", actualScore, sbCheckpoint);
			floatingScores.AddCheckpointMessage(pos, sbCheckpoint);
		}

		public void AddCleanStageMessage(Vector2 pos)
		{
			theGame.GamePlayStateManager.Score += Scores.cleanStageScore;

			SetString("CLEAN STAGE! + {0}", Scores.cleanStageScore, sbCleanStage);
			floatingScores.AddCleanStageMessage(pos, sbCleanStage);
		}

		/// <summary>
		/// Turning low time on starts the clock pulse and a 2 second HURRY UP, and calling it again
		/// with true restarts that countdown. Turning it off hides HURRY UP and returns the pulse
		/// to scale 1, inactive.
		/// </summary>
		public void SetLowOnTime(bool b)
		{
			isLowTime = b;

			if (b){
				rtZoomHelper.IsActive = true;
				currentTimeHurryUp = TIME_HURRY_UP;
			}else{
				currentTimeHurryUp = 0;
				if (rtZoomHelper.IsActive)
					rtZoomHelper.Reset();
			}
		}

		/// <summary>
		/// Shows GO! for TIME_GO seconds, or hides it at once.
		/// </summary>
		public void SetGoMessage(bool b)
		{
			if (b)
			{
				currentTimeGo = TIME_GO;
			}
			else
			{
				currentTimeGo = 0;
			}
		}

		/// <summary>
		/// Each overload empties the builder and writes into the same instance, so a reference
		/// handed out earlier shows the new text. The formatted overloads return the buffer so it
		/// can be passed straight to measure and draw calls.
		/// </summary>
		private void SetString(int val, StringBuilder sbBuffer)
		{
			sbBuffer.Remove(0, sbBuffer.Length);
			sbBuffer.Concat(val);
		}

		private void SetString(string s, StringBuilder sbBuffer)
		{
			sbBuffer.Remove(0, sbBuffer.Length);
			sbBuffer.Insert(0, s);
		}

		private StringBuilder SetString(string strFormat, int val, StringBuilder sbBuffer)
		{
			sbBuffer.Remove(0, sbBuffer.Length);
			sbBuffer.ConcatFormat(strFormat, val);
			return sbBuffer;
		}

		private StringBuilder SetString(string strFormat, int val1, int val2, StringBuilder sbBuffer)
		{
			sbBuffer.Remove(0, sbBuffer.Length);
			sbBuffer.ConcatFormat(strFormat, val1, val2);
			return sbBuffer;
		}

		private StringBuilder SetString(string strFormat, int val1, int val2, int val3, StringBuilder sbBuffer)
		{
			sbBuffer.Remove(0, sbBuffer.Length);
			sbBuffer.ConcatFormat(strFormat, val1, val2, val3);
			return sbBuffer;
		}

		/// <summary>
		/// The three text effects get fixed positions here, computed once from the camera size at
		/// load time.
		/// </summary>
		public virtual void LoadContent()
		{
			fontLarge = theGame.Content.Load<SpriteFont>("fonts/plump_white");
			fontSmall = theGame.Content.Load<SpriteFont>("fonts/plump_white_small");

			boostBar.LoadContent();
			levelProgressBar.LoadContent();

			// The HURRY UP width is scaled by scale2, the same factor passed to its effect, and
			// the text is centred horizontally at Y_HURRY_UP.
			Vector2 texSize = fontLarge.MeasureString(MSG_HURRY_UP) * scale2;

			Vector2 position = new Vector2((camera.CameraWidth - texSize.X) / 2.0f, Y_HURRY_UP);
			txeHurryUp.AddGrowShrink(fontLarge, MSG_HURRY_UP, position, 0,
				0.15f, 1.15f, scale2, true);
			txeHurryUp.Colour = Color.Yellow;

			// GO! is measured unscaled, matching the 1.0 passed to its effect.
			texSize = fontLarge.MeasureString(MSG_GO);
			position = new Vector2((camera.CameraWidth - texSize.X) / 2.0f, Y_GO);
			txeGo.AddGrowShrink(fontLarge, MSG_GO, position, 0,
				0.15f, 1.55f, 1.0f, true);
			txeGo.Colour = Color.LightGreen;

			// GAME OVER is centred on both axes by its unscaled size: a 300×60 text in an 800×480
			// camera lands at (250, 210).
			Vector2 viewPort = new Vector2(camera.CameraWidth, camera.CameraHeight);
			texSize = fontLarge.MeasureString(MSG_GAME_OVER);
			position = (viewPort - texSize) / 2;

			txeEffectsGameOver.AddZoomRotateGrowShrink(fontLarge, MSG_GAME_OVER, position, 0,
				zoomTimeGameOver, startZoomGameOver, endZoomGameOver, rotateTimeGameOver, rotateTimeTotalGameOver,
				true, growZoomTimeGameOver, growEndZoomGameOver, false, false, true);
			txeEffectsGameOver.Colour = Color.Yellow;

			floatingScores.LoadContent();
			popOutAlien.LoadContent();
		}

		/// <summary>
		/// The boost bar is told whether the player is not boosting, and its position is cached for
		/// the boost messages.
		/// </summary>
		public virtual void Update(GameTime gameTime)
		{
			if (theGame.IsInMainMenu() || theGame.IsPaused())
				return;

			float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

			boostBar.Update(gameTime, !theGame.Road.Player.IsBoosting);
			boostBarPos = boostBar.Pos;
			
			levelProgressBar.Update(gameTime);
			rtZoomHelper.Update(gameTime);

			floatingScores.Update(gameTime);
			popOutAlien.Update(gameTime);

			// The countdown clamps at zero, so the positive check stops both updating and drawing
			// of the effect.
			if (currentTimeHurryUp > 0)
			{
				txeHurryUp.Update(gameTime);

				currentTimeHurryUp -= elapsedSeconds;
				if (currentTimeHurryUp <= 0){
					currentTimeHurryUp = 0;
				}
			}

			if (currentTimeGo > 0)
			{
				txeGo.Update(gameTime);

				currentTimeGo -= elapsedSeconds;
				if (currentTimeGo <= 0){
					currentTimeGo = 0;
				}
			}

			// The game over effect only advances once IsGameOver is set from outside.
			if (isGameOver)
				txeEffectsGameOver.Update(gameTime);
		}

		/// <summary>
		/// One deferred sprite batch uses the HUD camera matrix, so the positions below are in
		/// unzoomed viewport units and draw order is layering order.
		/// </summary>
		public virtual void Draw(GameTime gameTime)
		{
			if (theGame.IsInMainMenu() || theGame.IsPaused())
				return;

			spriteBatch.Begin(SpriteSortMode.Deferred,
				BlendState.AlphaBlend,
				SamplerState.LinearClamp,
				DepthStencilState.None,
				RasterizerState.CullCounterClockwise,
				null,
				camera.GetMatrix(theGame.GraphicsDevice));

			Vector2 texSize;
			Vector2 sizeOfLabel, texSize2;
			Vector2 pos;

			// Total seconds 3725 split to 1 h, 2 min and 5 s, which formats as 01:02:05.
			int totalHours = (int)(theGame.GamePlayStateManager.TotalTimeSecs / 3600);
			int totalMinutes = (int)((theGame.GamePlayStateManager.TotalTimeSecs % 3600) / 60);
			int totalSeconds = (int)(theGame.GamePlayStateManager.TotalTimeSecs % 60);

			StringBuilder sbTotalTime = SetString("{0:00}:{1:00}:{2:00}",
										totalHours, totalMinutes, totalSeconds, sbTimeTotal);

			/* Draw Total Time Label*/
			sizeOfLabel = fontSmall.MeasureString(LABEL_TOTAL_TIME) * scale1;
			// The label width is kept so the total time value can be centred under it.
			texSize2 = sizeOfLabel;
			pos = new Vector2(offsetTotalTimeLabelX, offsetY1);
			spriteBatch.DrawString(fontSmall, LABEL_TOTAL_TIME,
										pos, Color.White, 0, Vector2.Zero,
										scale1, SpriteEffects.None, 0);

			/* Draw Total Time*/
			texSize = fontLarge.MeasureString(sbTotalTime) * scale3;
			// Centred under the label at x = 10 + (labelWidth − textWidth) / 2; this goes below 10
			// when the value is wider than the label.
			pos = new Vector2(offsetTotalTimeLabelX + ((texSize2.X - texSize.X) / 2), offsetY2);
			spriteBatch.DrawString(fontLarge, sbTotalTime,
										pos, Color.Yellow, 0, Vector2.Zero,
										scale3, SpriteEffects.None, 0);

			// A remaining time of 125 s gives 2 and 5, shown as 02:05.
			minutesRemaining = (int)(theGame.GamePlayStateManager.RemainingTimeSecs / 60);

			secondsRemaining = (int)(theGame.GamePlayStateManager.RemainingTimeSecs % 60);

			StringBuilder sbRemaining = SetString("{0:00}:{1:00}",
														minutesRemaining, secondsRemaining, sbTimeRemaining);

			/* Draw Time Label*/
			sizeOfLabel = fontSmall.MeasureString(LABEL_TIME) * scale1;
			pos = new Vector2((camera.CameraWidth - sizeOfLabel.X) / 2, offsetY1);

			spriteBatch.DrawString(fontSmall, LABEL_TIME,
										pos, Color.White, 0, Vector2.Zero,
										scale1, SpriteEffects.None, 0);

			/* Draw Time*/
			texSize = fontLarge.MeasureString(sbRemaining) * scale2 * rtZoomHelper.CurrentScale;
			// Measured with the same pulse scale it is drawn with, so the clock stays centred as
			// it grows and shrinks.
			pos = new Vector2((camera.CameraWidth - texSize.X) / 2, offsetY2);

			spriteBatch.DrawString(fontLarge, sbRemaining,
										pos, isLowTime ? Color.Red : Color.Yellow,
										0, Vector2.Zero,
										scale2 * rtZoomHelper.CurrentScale, SpriteEffects.None, 0);

			// The score is padded to nine digits and right-aligned 10 units from the camera's
			// right edge. Its top-left is saved in scorePos for AddScoreMessage.
			StringBuilder tempScore = SetString("{0:000000000}", theGame.GamePlayStateManager.Score, sbMainScore);
			texSize = fontLarge.MeasureString(tempScore) * scale3;
			texSize2 = texSize;

			pos = new Vector2((camera.CameraWidth - offsetScoreLabelX - texSize.X), offsetY2);
			scorePos = pos;

			spriteBatch.DrawString(fontLarge, tempScore,
										pos, Color.Yellow, 0, Vector2.Zero,
										scale3, SpriteEffects.None, 0);
			
			sizeOfLabel = fontSmall.MeasureString(LABEL_SCORE) * scale1;
			// Centres the SCORE label over the digits: the digits' left edge plus half the width
			// difference.
			pos = new Vector2(((camera.CameraWidth - offsetScoreLabelX) - texSize2.X) + ((texSize2.X - sizeOfLabel.X) / 2), offsetY1);
			spriteBatch.DrawString(fontSmall, LABEL_SCORE,
										pos, Color.White, 0, Vector2.Zero,
										scale1, SpriteEffects.None, 0);

			if (currentTimeHurryUp > 0)
				txeHurryUp.Draw(gameTime, spriteBatch);

			if (currentTimeGo > 0)
				txeGo.Draw(gameTime, spriteBatch);

			boostBar.Draw(gameTime, spriteBatch, !theGame.Road.Player.IsBoosting);
			levelProgressBar.Draw(gameTime, spriteBatch);

			if (isGameOver)
				txeEffectsGameOver.Draw(gameTime, spriteBatch);

			floatingScores.Draw(gameTime, spriteBatch);
			popOutAlien.Draw(gameTime, spriteBatch);

			// The full text is measured only to centre the bottom row. That row is drawn as a
			// white "Clean pass" followed by a yellow " x NN", offset by the width of "Clean Pass
			// ".
			StringBuilder sbCleanPass = SetString("Clean Pass x {0:00}", theGame.GamePlayStateManager.NumCleanPasses, sbCp1);
			texSize = fontSmall.MeasureString(sbCleanPass) * scale4;

			StringBuilder sbCleanPass2 = SetString(" x {0:00}", theGame.GamePlayStateManager.NumCleanPasses, sbCp2);
			texSize2 = fontSmall.MeasureString("Clean Pass ") * scale4;

			pos = new Vector2((camera.CameraWidth - texSize.X) / 2, camera.CameraHeight - texSize.Y);

			spriteBatch.DrawString(fontSmall, "Clean pass", pos,
								Color.White, 0, Vector2.Zero, scale4, SpriteEffects.None, 0);

			spriteBatch.DrawString(fontSmall, sbCleanPass2, pos + new Vector2(texSize2.X, 0),
								Color.Yellow, 0, Vector2.Zero, scale4, SpriteEffects.None, 0);

			//Level count
			sbCleanPass = SetString("{0}", theGame.GamePlayStateManager.RealLevel, sbLevel);

			// The level number sits at x 330 on the same bottom row, using the clean pass text
			// height.
			pos = new Vector2(offsetTotalTimeLabelX + 320, camera.CameraHeight - texSize.Y);

			spriteBatch.DrawString(fontSmall, sbCleanPass, pos,
								Color.Yellow, 0, Vector2.Zero, scale4, SpriteEffects.None, 0);

			spriteBatch.End();
		}
	}
}
