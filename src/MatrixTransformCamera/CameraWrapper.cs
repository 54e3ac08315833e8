/*
 * Drives a Camera2D over a playfield that may be larger or smaller than the view, exposing stepped
 * pan, zoom and rotation plus a timed random shake. Pan and zoom limits are recomputed from the
 * camera size, playfield size and current zoom on every check, so sizes should be set before Reset
 * places the camera. A shake stores the position and rotation, offsets them from that stored pose
 * on each Update, and restores them when the time runs out.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace MatrixTransformCamera
{
    public class CameraWrapper
    {

        #region Fields
        private int cameraWidth;
        private int cameraHeight;
        private int playfieldWidth;
        private int playfieldHeight;

        /// <summary>
        /// Static, so every wrapper draws shake offsets from the same generator.
        /// </summary>
        private static Random rnd = new Random();
        #endregion

        #region Properties

        public float MinZoom
        {
            get { return minZoom; }
            set { minZoom = value; }
        }
        public float MaxZoom
        {
            get { return maxZoom; }
            set { maxZoom = value; }
        }
        public float StepRotate
        {
            get { return stepRotate; }
            set { stepRotate = value; }
        }
        public float StepTranslate
        {
            get
            {
                return stepTranslate;
            }
            set
            {
                stepTranslate = value;
                // The step size doubles as the margin in the CanMove checks, so a move is allowed
                // only when a full step stays strictly inside the bounds.
                correction = value;
            }
        }
        public bool RestrictZoomOut
        {
            get
            {
                return restrictZoomOut;
            }
            set
            {
                restrictZoomOut = value;
            }
        }
        public bool CanZoom
        {
            get { return canZoom; }
            set { canZoom = value; }
        }
        public bool ZoomToMin
        {
            get { return zoomToMin; }
            set { zoomToMin = value; }
        }
        public bool ZoomToMax
        {
            get { return zoomToMax; }
            set { zoomToMax = value; }
        }
        public int PlayfieldWidth
        {
            get
            {
                return playfieldWidth;
            }
            set
            {
                playfieldWidth = value;
            }
        }
        public int PlayfieldHeight
        {
            get
            {
                return playfieldHeight;
            }
            set
            {
                playfieldHeight = value;
            }
        }
        public int CameraWidth
        {
            get
            {
                return cameraWidth;
            }
            set
            {
                cameraWidth = value;
            }
        }
        public int CameraHeight
        {
            get
            {
                return cameraHeight;
            }
            set
            {
                cameraHeight = value;
            }
        }

        #endregion the end of properties


        #region diagnostic

        /// <summary>
        /// stepZoom has no property, so each zoom step is a fixed 0.05.
        /// </summary>
        Camera2D camera2d = new Camera2D();

        float minZoom = 0.1f;
        float maxZoom = 10.0f;
        float stepZoom = 0.05f;
        float stepTranslate = 5.0f;
        float correction = 5.0f;

        bool canZoom = true;
        bool zoomToMin = true;
        bool zoomToMax = true;
        bool restrictZoomOut = true;
        float stepRotate = 5.0f;
        #endregion diagnostic

        
        #region Variable

        public CameraWrapper()
        {
        }

        public CameraWrapper(int cameraWidth, int cameraHeight, int playfieldWidth, int playfieldHeight)
        {
            this.cameraWidth = cameraWidth;
            this.cameraHeight = cameraHeight;
            this.playfieldWidth = playfieldWidth;
            this.playfieldHeight = playfieldHeight;
        }

        /// <summary>
        /// The matrix comes from Camera2D using the given device.
        /// </summary>
        public Matrix GetMatrix(GraphicsDevice gd)
        {
            return camera2d.get_transformation(gd);
        }

#region Shake


        public float ShakeTime
        {
            get;
            set;
        }
        public int MaxShakeX
        {
            get;
            set;
        }
        public int MaxShakeY
        {
            get;
            set;
        }
        private Vector2 StoredPosition
        {
            get;
            set;
        }
        private float StoredRotation
        {
            get;
            set;
        }
        public float MaxShakeRotation
        {
            get;
            set;
        }
        public void Shake(int maxShakeX, int maxShakeY, float maxShakeRotation, float shakeTime)
        {
            // A call made while a shake is still running is ignored, so the stored pose is not
            // overwritten with an already shaken one.
            if ( ShakeTime > 0.0f )
            {
                return;
            }
            MaxShakeX = maxShakeX;
            MaxShakeY = maxShakeY;
            MaxShakeRotation = maxShakeRotation;
            ShakeTime = shakeTime;
            // Captured here and written back when ShakeTime runs out, so position or rotation
            // changes made by other code during a shake are lost.
            StoredPosition = Pos;
            StoredRotation = Rotation;
        }

        public virtual void Update(GameTime gameTime)
        {
            // Zero means no shake is active; a negative time passed to Shake ends on the next
            // Update.
            if ( ShakeTime == 0.0f )
            {
                return;
            }

            double elapsedTime = gameTime.ElapsedGameTime.TotalSeconds;
            ShakeTime -= (float)elapsedTime;

            // Once time is used up, the stored pose is restored exactly and the timer is cleared
            // to zero, so later Updates return at once.
            if ( ShakeTime <= 0.0f )
            {
                ShakeTime = 0.0f;

                Pos = StoredPosition;
                Rotation = StoredRotation;

                return;       
            }

            int factorX = 1;
            int factorY = 1;
            // Each axis gets an independent random sign, and the rotation reuses the vertical
            // sign.
            if ( rnd.Next(10) >= 5 )
            {
                factorX = -1;
            }
            if ( rnd.Next(10) >= 5 )
            {
                factorY = -1;
            }

            // Next(n) yields 0 to n-1, so with MaxShakeX 4 the horizontal offset is between -3 and
            // 3; a negative maximum makes Next throw.
            int shakeX = rnd.Next(MaxShakeX) * factorX;
            int shakeY = rnd.Next(MaxShakeY) * factorY;
            // MaxShakeRotation is truncated to whole degrees before drawing, so 2.9 behaves like
            // 2.
            int rotation = rnd.Next((int)MaxShakeRotation) * factorY;

            // Offsets are applied to the stored pose and not accumulated, so the camera jitters
            // around one point.
            Pos = StoredPosition + new Vector2(shakeX, shakeY);
            Rotation = StoredRotation + MathHelper.ToRadians( rotation );
        }
#endregion Shake

        private void Init()
        {
            float left = 0;
            float up = 0;

            // A playfield at least as large as the view is centred using integer halving, so a
            // width of 801 gives 400. A smaller playfield starts at MinLeft or MinUp.
            if ( playfieldWidth >= cameraWidth )
            {
                left = playfieldWidth / 2;
            }
            else 
            {
                left = MinLeft;
            }

            if ( playfieldHeight >= cameraHeight)
            {
                up = playfieldHeight / 2;
            }
            else 
            {
                up = MinUp;
            }

            camera2d.Pos = new Vector2(left, up);
        }

        public void Reset()
        {
            // Zoom is reset first because Init reads MinLeft and MinUp, which depend on it.
            camera2d.Zoom = 1.0f;
            camera2d.Rotation = 0.0f;
            Init();
        }

        #region Translation


        /// <summary>
        /// Lowest x the camera centre may take at the current zoom. Example: playfield 2000, camera
        /// 800, zoom 1 gives 800 / 2 = 400, half the view, as MaxRight keeps on the other side.
        /// </summary>
        private float MinLeft
        {
            get
            {
                if (playfieldWidth > cameraWidth)
                {
                    return cameraWidth / camera2d.Zoom / 2;
                }
                else if (playfieldWidth == cameraWidth)
                {
                    return playfieldWidth / camera2d.Zoom / 2;
                }
                else
                {
                    return playfieldWidth / camera2d.Zoom;
                }
            }
        }

        private float MinUp
        {
            get
            {
                // Mirrors MinLeft on the vertical axis. A playfield shorter than the view returns
                // its full height over zoom: 600 with camera 800 at zoom 1 gives 600.
                if (playfieldHeight > cameraHeight)
                {
                    return cameraHeight / camera2d.Zoom / 2;
                }
                else if (playfieldHeight == cameraHeight)
                {
                    return playfieldHeight / camera2d.Zoom / 2;
                }
                else
                {
                    return playfieldHeight / camera2d.Zoom;
                }
            }
        }


        private float MaxRight
        {
            get
            {
                // Equals playfieldWidth minus half the view in world units. With playfield 2000,
                // camera 800 and zoom 2, this gives (4000 - 400) / 2 = 1800; MinLeft is 200 at
                // that zoom.
                float right = playfieldWidth * camera2d.Zoom - cameraWidth / 2;
                return right / camera2d.Zoom;
            }
        }
        private float MaxDown
        {
            get
            {
                float down = playfieldHeight * camera2d.Zoom - cameraHeight / 2;
                return down / camera2d.Zoom;
            }
        }

        private bool CanMoveLeft
        {
            get
            {
                // Requires the position after a full step to be strictly above MinLeft. Near the
                // edge, a step that would pass it is refused outright rather than shortened.
                return camera2d.Pos.X - correction > MinLeft;
            }
        }
        private bool CanMoveUp
        {
            get
            {
                return camera2d.Pos.Y -correction > MinUp;
            }
        }
        private bool CanMoveRight
        {
            get
            {
                return camera2d.Pos.X + correction < MaxRight;
            }
        }
        private bool CanMoveDown
        {
            get
            {
                return camera2d.Pos.Y + correction < MaxDown;
            }
        }

        public void TranslateLeft()
        {
            Vector2 translate = Vector2.Zero;
            if (CanMoveLeft)
            {
                // Nothing moves when the check fails, so repeated calls at an edge leave the
                // position unchanged.
                translate.X -= stepTranslate;
                camera2d.Move(translate);
            }
        }
        public void TranslateRight()
        {
            Vector2 translate = Vector2.Zero;
            if (CanMoveRight)
            {
                translate.X += stepTranslate;
                camera2d.Move(translate);
            }
        }
        public void TranslateUp()
        {
            Vector2 translate = Vector2.Zero;
            if (CanMoveUp)
            {
                translate.Y -= stepTranslate;
                camera2d.Move(translate);
            }
        }
        public void TranslateDown()
        {
            Vector2 translate = Vector2.Zero;
            if (CanMoveDown)
            {
                translate.Y += stepTranslate;
                camera2d.Move(translate);
            }
        }
    #endregion Translation


        #region Zoom

        private float MinZoomInternal
        {
            get
            {
                // With the restriction on, the smaller playfield side sets the floor so that side
                // cannot shrink below the view. For example, playfield 2000x1500 with camera
                // 800x600 gives 600 / 1500 = 0.4. The float cast keeps the ratio from truncating
                // to 0.
                if (restrictZoomOut == true)
                {
                    if (playfieldWidth < playfieldHeight)
                    {
                        if (playfieldWidth > cameraWidth)
                        {
                            return (float)cameraWidth / playfieldWidth;
                        }
                    }
                    else
                    {
                        if (playfieldHeight > cameraHeight)
                        {
                            return (float)cameraHeight / playfieldHeight;
                        }
                    }
                }
                // Used when the restriction is off, or when the chosen side already fits within
                // the view.
                return minZoom;
            }
        }
        private float MaxZoomInternal
        {
            get
            {
                return maxZoom;
            }
        }

        private bool CanZoomOut
        {
            get
            {
                if (canZoom == false)
                {
                    return false;
                }

                // The test is made on the zoom one step ahead, so the current zoom stays within
                // the limit.
                float z = camera2d.Zoom - stepZoom;

                if (z < MinZoomInternal)
                {
                    return false;
                }

                return true;
            }
        }

        private bool CanZoomIn
        {
            get
            {
                if (canZoom == false)
                {
                    return false;
                }

                float z = camera2d.Zoom + stepZoom;

                if (z > MaxZoomInternal)
                {
                    return false;
                }

                return true;
            }
        }


        private void AdjustPosAfterZoom()
        {
            //x
            if (playfieldWidth * camera2d.Zoom < cameraWidth)
            {
                camera2d.Pos = new Vector2(MinLeft, camera2d.Pos.Y);
            }
            else if (camera2d.Pos.X < MinLeft)
            {
                camera2d.Pos = new Vector2(MinLeft, camera2d.Pos.Y);
            }
            else if (camera2d.Pos.X > MaxRight)
            {
                camera2d.Pos = new Vector2(MaxRight, camera2d.Pos.Y);
            }

            //y
            if (playfieldHeight * camera2d.Zoom < cameraHeight)
            {
                camera2d.Pos = new Vector2(camera2d.Pos.X, MinUp);
            }
            else if (camera2d.Pos.Y < MinUp)
            {
                camera2d.Pos = new Vector2(camera2d.Pos.X, MinUp);
            }
            else if (camera2d.Pos.Y > MaxDown)
            {
                camera2d.Pos = new Vector2(camera2d.Pos.X, MaxDown);
            }
        }

        private void DoZoom(float scale)
        {
            float zoom = camera2d.Zoom;
            camera2d.Zoom += scale;
            // If the Zoom setter leaves the value unchanged, the position is not re-clamped.
            if (zoom != camera2d.Zoom)
            {
                AdjustPosAfterZoom();
            }
        }

        /// <summary>
        /// When a full step would pass the limit, zoomToMax snaps straight to the limit so the last
        /// partial step is not lost; with CanZoom off nothing changes.
        /// </summary>
        public void ZoomIn()
        {
            if (CanZoomIn)
            {
                DoZoom(stepZoom);
            }
            else
            {
                if (zoomToMax && canZoom)
                {
                    camera2d.Zoom = MaxZoomInternal;
                    AdjustPosAfterZoom();
                }
            }
        }

        public void ZoomOut()
        {
            if (CanZoomOut)
            {
                DoZoom(-stepZoom);
            }
            else
            {
                // Mirrors ZoomIn: zoomToMin snaps to the lower limit when a full step would go
                // below it.
                if (zoomToMin && canZoom)
                {
                    camera2d.Zoom = MinZoomInternal;
                    AdjustPosAfterZoom();
                }
            }
        }

        #endregion Zoom

        #region Rotation

        private void RotateCamera(float degrees)
        {
            // Steps are in degrees and accumulate without wrapping or limits.
            camera2d.Rotation += MathHelper.ToRadians(degrees);
        }

        public void RotateLeft()
        {
            RotateCamera(-stepRotate);
        }
        public void RotateRight()
        {
            RotateCamera(stepRotate);
        }

        #endregion Rotation


        #endregion
        public Vector2 Pos
        {
            get
            {
                return camera2d.Pos;
            }
            set
            {
                camera2d.Pos = value;
            }
        }

        public float Rotation
        {
            get
            {
                return camera2d.Rotation;
            }
            set
            {
                camera2d.Rotation = value;
            }
        }

        public float Zoom
        {
            get
            {
                return camera2d.Zoom;
            }
            // Setting Zoom directly bypasses the zoom limits and the position clamp that ZoomIn
            // and ZoomOut apply.
            set
            {
                camera2d.Zoom = value;
            }
        }
    }
}
