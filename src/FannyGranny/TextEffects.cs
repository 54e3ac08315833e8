/*
 * Keeps a list of animated text entries and moves each one a step per frame. Each Add method
 * builds an entry with InitNormal plus the Init helpers for its effect, stores the mode and
 * appends it. Update routes every entry through the helper for its mode, and Draw renders all
 * entries with their current position, rotation, origin and scale. In the combined modes, zoom and
 * rotation run together first, and grow/shrink takes over only after they finish, then pulses
 * without end. Events fire on this TextEffects object with empty arguments, so a handler can't
 * tell which entry raised them, and entries are never removed.
 */
#region using directives

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace FannyGranny
{
    public class TextEffects
    {
        #region Enums

        /// <summary>
        /// Normal has no case in Update, so such entries never change after being added. Every
        /// other mode dispatches to the Update helper of the same name.
        /// </summary>
        enum eModes
        {
            Normal,
            Zoom,
            GrowShrink,
            Rotate,
            ZoomRotate,
            ZoomRotateGrowShrink,
            RotateGrowShrink,
            ZoomGrowShrink
        }

        #endregion
        #region Events

        /// <summary>
        /// Each event below is raised from the Update helpers with this TextEffects instance as
        /// sender, and only when a handler is attached.
        /// </summary>
        public event TextEffectEventHandler ZoomFinishedEvent;

        public event TextEffectEventHandler RotateFinishedEvent;

        public event TextEffectEventHandler RotateTotalFinishedEvent;

        public event TextEffectEventHandler ShrinkCompleteEvent;

        public event TextEffectEventHandler GrowCompleteEvent;

        #endregion

        #region class TextEffect (nested)

        /// <summary>
        /// Simply put the props for all text variations in one place to keep the list simple
        /// </summary>
        class TextEffect
        {

            public SpriteFont spriteFont;
            public string message;
            /// <summary>
            /// origPos is the position as added. Zoom and grow/shrink derive pos from it on each
            /// frame, so pos never feeds back into itself.
            /// </summary>
            public Vector2 origPos;
            public Vector2 pos;
            public Color colour;
            /// <summary>
            /// Rotation is stored in radians because Draw passes it straight to DrawString.
            /// UpdateRotate works in degrees and converts.
            /// </summary>
            public float rotation;
            /// <summary>
            /// rotateTime is the seconds per full turn and rotateTotalTime is the seconds after
            /// which turning stops. The total is checked only at the end of a turn.
            /// </summary>
            public float rotateTotalTime;
            public float rotateTime;
            public float rotateTotalTimeElapsed;
            public float rotateTimeElapsed;
            public bool rotateClockwise;
            /// <summary>
            /// The origin stays at zero unless UpdateRotate has run, which sets it to the centre of
            /// the measured text.
            /// </summary>
            public Vector2 origin;
            public bool isFinishedRotating = false;
            /// <summary>
            /// scaleOrig multiplies scale in Draw and GetScaledPos. Only AddGrowShrink sets it to
            /// something other than 1.
            /// </summary>
            public float scaleOrig = 1f;
            public float scale;
            public float startZoom;
            public float endZoom;
            public float zoomTime;
            public float zoomTimeElapsed;
            
            public float growZoomTime;
            public float growZoomTimeElapsed;
            /// <summary>
            /// InitGrowShrink always sets this to 1, so grow/shrink pulses between 1 and
            /// growEndZoom whatever endZoom the zoom finished at.
            /// </summary>
            public float growStartZoom;
            public float growEndZoom;
            public float layerDepth;

            public bool isFinishedZooming = false;
            /// <summary>
            /// This is true while scale moves from growStartZoom toward growEndZoom.
            /// UpdateGrowShrink flips it at the end of each half cycle.
            /// </summary>
            public bool isGrowing;
            public bool smoothStepZoom;
            public bool smoothStepRotate;
            public bool smoothStepGrow;

            public eModes mode;
        }

        #endregion

        #region Fields

        public delegate void TextEffectEventHandler(object sender, EventArgs e);
        
        /// <summary>
        /// The 20 is an initial capacity only; the list grows past it, and nothing removes entries.
        /// </summary>
        List<TextEffect> lstEffects = new List<TextEffect>(20);
        /// <summary>
        /// theGame supplies the viewport size that zoom and grow/shrink scale positions around.
        /// </summary>
        Game theGame;

        #endregion
        #region Props

        /// <summary>
        /// The setter recolours only the entries present now. Entries added later start White from
        /// InitNormal.
        /// </summary>
        public Color Colour
        {
            set
            {
                foreach (TextEffect te in lstEffects)
                {
                    te.colour = value;
                }
            }
        }

        #endregion

        #region Constructors

        public TextEffects(Game theGame)
        {
            this.theGame = theGame;
        }

        #endregion

        #region Init

        /// <summary>
        /// InitNormal is the first step of every Add method. Scale starts at 1, and the Init
        /// helpers that run afterwards may overwrite scale and pos.
        /// </summary>
        private void InitNormal(TextEffect te, SpriteFont spriteFont, string message, Vector2 pos, float layerDepth)
        {
            te.scale = 1f;
            te.spriteFont = spriteFont;
            te.message = message;
            te.origPos = pos;
            te.pos = pos;
            te.layerDepth = layerDepth;
            te.colour = Color.White;
        }

        private void InitRotate(TextEffect te, float rotateTime, 
            float rotateTotalTime, bool rotateClockwise, bool smoothStepRotate)
        {
            // Rotation restarts at 0, but a counter-clockwise entry jumps to about 360 degrees on
            // its first Update because its lerp starts from 360.
            te.rotateTimeElapsed = 0f;
            te.rotateTime = rotateTime;
            te.rotateTotalTime = rotateTotalTime;
            te.rotateTotalTimeElapsed = 0f;
            te.rotateClockwise = rotateClockwise;
            te.rotation = 0f;
            te.smoothStepRotate = smoothStepRotate;
            te.isFinishedRotating = false;
        }

        /// <summary>
        /// In the combined Add methods this runs after InitZoom and resets scale to 1, even though
        /// pos was already computed for startZoom. The entry therefore draws at scale 1 until its
        /// first Update applies the zoom.
        /// </summary>
        private void InitGrowShrink(TextEffect te, float growZoomTime, float growEndZoom, bool smoothStepGrow)
        {
            te.growZoomTime = growZoomTime;
            te.growZoomTimeElapsed = 0f;
            te.growStartZoom = 1f;
            te.scale = 1f;
            te.scaleOrig = 1f;
            te.growEndZoom = growEndZoom;
            te.isGrowing = true;
            te.smoothStepGrow = smoothStepGrow;
        }

        private void InitZoom(TextEffect te, float zoomTime, float startZoom, float endZoom, 
            bool smoothStepZoom)
        {
            te.zoomTime = zoomTime;
            te.zoomTimeElapsed = 0f;
            te.startZoom = startZoom;
            te.scale = startZoom;
            te.endZoom = endZoom;
            te.smoothStepZoom = smoothStepZoom;
            // you need to set the initial position or the function below will keep adjusting
            // and pos will increase the scale ad infinitum on consecutive calls
            te.pos = GetScaledPos(te);
        }

        #endregion

        #region Add
        /// <summary>
        /// A simple string that pops onto the screen
        /// </summary>
        public void AddNormal(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);

            te.mode = eModes.Normal;
            lstEffects.Add(te);
        }

        public void AddRotate(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth, float rotateTime,
            float rotateTotalTime, bool rotateClockwise, bool smoothStepRotate)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);
            InitRotate(te, rotateTime, rotateTotalTime, rotateClockwise, smoothStepRotate);

            te.mode = eModes.Rotate;
            lstEffects.Add(te);
        }

        public void AddGrowShrink(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth, float growZoomTime, 
            float growEndZoom, float scaleOrig, bool smoothStepGrow)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);
            InitGrowShrink(te, growZoomTime, growEndZoom, smoothStepGrow);

            te.mode = eModes.GrowShrink;
            // This must follow InitGrowShrink, which resets scaleOrig to 1.
            te.scaleOrig = scaleOrig;
            lstEffects.Add(te);
        }

        public void AddZoom(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth, float zoomTime, float startZoom, float endZoom, bool smoothStepZoom)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);
            InitZoom(te, zoomTime, startZoom, endZoom, smoothStepZoom);

            te.mode = eModes.Zoom;
            lstEffects.Add(te);
        }

        public void AddZoomRotate(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth, float zoomTime, float startZoom,
            float endZoom, float rotateTime, float rotateTotalTime, bool rotateClockwise, bool smoothStepZoom, bool smoothStepRotate)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);
            InitZoom(te, zoomTime, startZoom, endZoom, smoothStepZoom);
            InitRotate(te, rotateTime, rotateTotalTime, rotateClockwise, smoothStepRotate);

            te.mode = eModes.ZoomRotate;
            lstEffects.Add(te);
        }

        public void AddZoomRotateGrowShrink(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth, float zoomTime, float startZoom,
            float endZoom, float rotateTime, float rotateTotalTime, bool rotateClockwise, 
            float growZoomTime, float growEndZoom, bool smoothStepZoom, bool smoothStepRotate, bool smoothStepGrow)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);
            InitZoom(te, zoomTime, startZoom, endZoom, smoothStepZoom);
            InitRotate(te, rotateTime, rotateTotalTime, rotateClockwise, smoothStepRotate);
            InitGrowShrink(te, growZoomTime, growEndZoom, smoothStepGrow);

            te.mode = eModes.ZoomRotateGrowShrink;
            lstEffects.Add(te);
        }


        public void AddRotateGrowShrink(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth, float rotateTime,
            float rotateTotalTime, bool rotateClockwise, float growZoomTime, float growEndZoom, 
            bool smoothStepRotate, bool smoothStepGrow)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);
            InitRotate(te, rotateTime, rotateTotalTime, rotateClockwise, smoothStepRotate);
            InitGrowShrink(te, growZoomTime, growEndZoom, smoothStepGrow);

            te.mode = eModes.RotateGrowShrink;
            lstEffects.Add(te);
        }

        public void AddZoomGrowShrink(SpriteFont spriteFont, string message, Vector2 pos, float layerDepth, float zoomTime, float startZoom, float endZoom,
            float growZoomTime, float growEndZoom, bool smoothStepZoom, bool smoothStepGrow)
        {
            TextEffect te = new TextEffect();

            InitNormal(te, spriteFont, message, pos, layerDepth);
            InitZoom(te, zoomTime, startZoom, endZoom, smoothStepZoom);
            InitGrowShrink(te, growZoomTime, growEndZoom, smoothStepGrow);

            te.mode = eModes.ZoomGrowShrink;
            lstEffects.Add(te);
        }

        #endregion

        #region Game API

        public void LoadContent()
        {
        }

        /// <summary>
        /// Adding origin times the drawn scale to pos cancels DrawString's origin shift, so at zero
        /// rotation the text's top-left sits at pos while it spins about its centre. For example,
        /// text measuring 200x40 at scale 1 has origin (100, 20) and is drawn at pos + (100, 20).
        /// Entries that never rotate have a zero origin and draw at pos.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (TextEffect te in lstEffects)
            {
                spriteBatch.DrawString(te.spriteFont, te.message, te.pos + (te.origin * te.scale * te.scaleOrig), te.colour, te.rotation, te.origin, te.scale * te.scaleOrig, SpriteEffects.None, te.layerDepth);
            }
        }

        public void Update(GameTime gameTime)
        {
            foreach (TextEffect te in lstEffects)
            {
                // Stop updating modes that will never change again
                if (te.mode == eModes.Zoom && te.isFinishedZooming || te.mode == eModes.Rotate && te.isFinishedRotating ||
                    (te.mode == eModes.ZoomRotate && te.isFinishedRotating && te.isFinishedZooming))
                {
                    // skip
                }
                else
                {
                    // GrowShrink and the combined grow modes never stop updating. Normal matches
                    // no case and is left alone.
                    switch (te.mode)
                    {
                        case eModes.Zoom:
                            UpdateZoom(gameTime, te);
                            break;
                        case eModes.GrowShrink:
                            UpdateGrowShrink(gameTime, te);
                            break;
                        case eModes.Rotate:
                            UpdateRotate(gameTime, te);
                            break;
                        case eModes.ZoomRotate:
                            UpdateZoomRotate(gameTime, te);
                            break;
                        case eModes.ZoomRotateGrowShrink:
                            UpdateZoomRotateGrowShrink(gameTime, te);
                            break;
                        case eModes.RotateGrowShrink:
                            UpdateRotateGrowShrink(gameTime, te);
                            break;
                        case eModes.ZoomGrowShrink:
                            UpdateZoomGrowShrink(gameTime, te);
                            break;
                    }
                }
            }
        }

        #endregion

        #region Updates

        /// <summary>
        /// Grow/shrink only starts after the last turn, so the rotation stays at its final angle
        /// while the text pulses.
        /// </summary>
        private void UpdateRotateGrowShrink(GameTime gameTime, TextEffect te)
        {
            if (te.isFinishedRotating)
                UpdateGrowShrink(gameTime, te);
            else
                UpdateRotate(gameTime, te);
        }

        private void UpdateZoomGrowShrink(GameTime gameTime, TextEffect te)
        {
            if (te.isFinishedZooming)
                UpdateGrowShrink(gameTime, te);
            else
                UpdateZoom(gameTime, te);
        }

        /// <summary>
        /// Zoom and rotation run together until both are done. After that, grow/shrink replaces pos
        /// and scale with its own values.
        /// </summary>
        private void UpdateZoomRotateGrowShrink(GameTime gameTime, TextEffect te)
        {
            if (te.isFinishedZooming && te.isFinishedRotating)
                UpdateGrowShrink(gameTime, te);
            else
                UpdateZoomRotate(gameTime, te);
        }

        /// <summary>
        /// Each part runs until its own flag is set, so a shorter zoom finishes while rotation
        /// continues, and vice versa.
        /// </summary>
        private void UpdateZoomRotate(GameTime gameTime, TextEffect te)
        {
            if(!te.isFinishedZooming)
                UpdateZoom(gameTime, te);
            if (!te.isFinishedRotating)
                UpdateRotate(gameTime, te);
        }

        private void UpdateRotate(GameTime gameTime, TextEffect te)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // rotateTimeElapsed measures the current turn and is reset for each turn, while
            // rotateTotalTimeElapsed keeps growing.
            te.rotateTimeElapsed += elapsed;
            te.rotateTotalTimeElapsed += elapsed;
            // The wrap check reads the angle stored on the previous frame, so a turn resets only
            // once that angle has reached 360 degrees (or 0 counter-clockwise). The total-time
            // check sits inside this block, so rotation stops only at a turn boundary. For
            // example, with rotateTime 1 and rotateTotalTime 2.5, the text keeps turning until the
            // third turn's time runs out, near 3 seconds.
            if (te.rotateTimeElapsed >= te.rotateTime)
            {
                if (te.rotateClockwise)
                {
                    if (MathHelper.ToDegrees(te.rotation) >= 360f)
                    {
                        if (RotateFinishedEvent != null) RotateFinishedEvent(this, EventArgs.Empty);
                        te.rotateTimeElapsed = 0f;
                        te.rotation = 0f;
                    }

                    if (te.rotateTotalTimeElapsed >= te.rotateTotalTime)
                    {
                        if (RotateTotalFinishedEvent != null) RotateTotalFinishedEvent(this, EventArgs.Empty);
                        te.isFinishedRotating = true;
                    }
                }
                else
                {
                    if (MathHelper.ToDegrees(te.rotation) <= 0f)
                    {
                        if (RotateFinishedEvent != null) RotateFinishedEvent(this, EventArgs.Empty);
                        te.rotateTimeElapsed = 0f;
                        te.rotation = 1f;
                    }

                    if (te.rotateTotalTimeElapsed >= te.rotateTotalTime)
                    {
                        if (RotateTotalFinishedEvent != null) RotateTotalFinishedEvent(this, EventArgs.Empty);
                        te.isFinishedRotating = true;
                    }
                }
            }

            float newRot;
            if (te.rotateClockwise)
            {
                // The fraction passes 1 on the frame before the reset. SmoothStep clamps it to 1,
                // while Lerp extrapolates slightly past 360 for that frame.
                if (te.smoothStepRotate)
                    newRot = MathHelper.SmoothStep(0f, 360f, te.rotateTimeElapsed / te.rotateTime);
                else
                    newRot = MathHelper.Lerp(0f, 360f, te.rotateTimeElapsed / te.rotateTime);
            }
            else
            {
                if (te.smoothStepRotate)
                    newRot = MathHelper.SmoothStep(360f, 0f, te.rotateTimeElapsed / te.rotateTime);
                else
                    newRot = MathHelper.Lerp(360f, 0f, te.rotateTimeElapsed / te.rotateTime);
            }
            te.rotation = MathHelper.ToRadians(newRot);

            // The text is measured again on every frame, so the centre follows the current
            // message.
            Vector2 vecMsgLength = te.spriteFont.MeasureString(te.message);
            te.origin = vecMsgLength / 2;
        }
        

        private void UpdateGrowShrink(GameTime gameTime, TextEffect te)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            te.growZoomTimeElapsed += elapsed;
            // Reaching growZoomTime ends a half cycle: the matching event fires, the timer
            // restarts and the direction flips. Because the new direction starts where the old one
            // ended, the pulse continues without a jump.
            if (te.growZoomTimeElapsed >= te.growZoomTime)
            {
                if(te.isGrowing)
                {
                    if(GrowCompleteEvent != null) GrowCompleteEvent(this, EventArgs.Empty);
                    
                }
                else
                {
                    if(ShrinkCompleteEvent != null) ShrinkCompleteEvent(this, EventArgs.Empty);
                }
                te.growZoomTimeElapsed = 0f;
                te.isGrowing = !te.isGrowing; 
            }

            if (te.smoothStepGrow)
            {
                if (te.isGrowing)
                    te.scale = MathHelper.SmoothStep(te.growStartZoom, te.growEndZoom, te.growZoomTimeElapsed / te.growZoomTime);
                else
                    te.scale = MathHelper.SmoothStep(te.growEndZoom, te.growStartZoom, te.growZoomTimeElapsed / te.growZoomTime);
            }
            else
            {
                if (te.isGrowing)
                    te.scale = MathHelper.Lerp(te.growStartZoom, te.growEndZoom, te.growZoomTimeElapsed / te.growZoomTime);
                else
                    te.scale = MathHelper.Lerp(te.growEndZoom, te.growStartZoom, te.growZoomTimeElapsed / te.growZoomTime);
            }

            // This scales origPos about the viewport centre. For example, a 1280x720 viewport with
            // scale 1.2 and origPos (100, 50) gives (-128 + 120, -72 + 60) = (-8, -12). Unlike
            // GetScaledPos, scaleOrig is not applied here.
            Viewport vp = theGame.GraphicsDevice.Viewport;
            Vector2 vecViewport = new Vector2(vp.Width, vp.Height);
            Vector2 vecScaled = vecViewport * te.scale;
            Vector2 vecLower = ((vecViewport - vecScaled) / 2) + (te.origPos * te.scale);
            te.pos = vecLower;
        }

        private void UpdateZoom(GameTime gameTime, TextEffect te)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            te.zoomTimeElapsed += elapsed;
            // Clamping the elapsed time keeps the fraction at exactly 1, so scale ends on endZoom.
            // Once the flag is set, Update skips Zoom entries and the combined modes stop calling
            // this method.
            if (te.zoomTimeElapsed >= te.zoomTime)
            {
                if (ZoomFinishedEvent != null) ZoomFinishedEvent(this, EventArgs.Empty);
                te.zoomTimeElapsed = te.zoomTime;
                te.isFinishedZooming = true;
            }
            if (te.smoothStepZoom)
                te.scale = MathHelper.SmoothStep(te.startZoom, te.endZoom, te.zoomTimeElapsed / te.zoomTime);
            else
                te.scale = MathHelper.Lerp(te.startZoom, te.endZoom, te.zoomTimeElapsed / te.zoomTime);

            te.pos = GetScaledPos(te);
        }

        /// <summary>
        /// This uses the same centre mapping as UpdateGrowShrink, but with scale times scaleOrig.
        /// It always starts from origPos, so repeated calls give the same result for the same
        /// scale.
        /// </summary>
        private Vector2 GetScaledPos(TextEffect te)
        {
            Viewport vp = theGame.GraphicsDevice.Viewport;
            Vector2 vecViewport = new Vector2(vp.Width, vp.Height);
            Vector2 vecScaled = vecViewport * te.scale * te.scaleOrig;
            return ((vecViewport - vecScaled) / 2) + (te.origPos * te.scale * te.scaleOrig);
        }

        #endregion

    }
}
