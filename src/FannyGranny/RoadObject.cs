/*
 * Holds the per-instance data for an object placed along the road: offsets relative to the road,
 * drawn and collision sizes, an optional animator and sprite, and shadow settings. Reset puts
 * every field back to its initial value so one instance can be reused for a different object.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObject
    {
        public RoadObjectCollection collection; // collection it was spawned from
        public bool flipHorizontal;
        public bool invertXPos;

        public int typeInt;
        public float xOffset; // add to curve x
        public float yOffset;
        public float ox; // origin x,y
        public float oy;

        /// <summary>
        /// The scale factor to use
        /// </summary>
        public float scaleFactor = 1f;

        public float fw; // full width,height (for painting sprites and scale)
        public float fh;

        public float w; // width, height (for collision)
        public float h;
        public float yWorldPos;

        public RoadObjectAnimator roAnimator;

        public float shadowZoomX = 1f;
        public float shadowZoomY = DEFAULT_SHADOW_ZOOM_Y;
        public float shadowOffsetX = DEFAULT_SHADOW_OFFSET_X;
        public float shadowOffsetY = DEFAULT_SHADOW_OFFSET_Y;

        public float shadowRotationRadians;
        public Rectangle? shadowSourceRect = null;

        public float originalScale = 1.0f;

        /// <summary>
        /// Shared by the field initialisers and Reset, so a new object and a reset one get the same
        /// shadow placement.
        /// </summary>
        private const float DEFAULT_SHADOW_OFFSET_X = -40f;
        private const float DEFAULT_SHADOW_OFFSET_Y = -10.0f;
        private const float DEFAULT_SHADOW_ZOOM_Y = 0.08f;

        public BelnoTor.Sprite sprite;
        public bool forceNoShadow = false; // some sprites (particularly tunnel flags look cleaner, so force to not have shadows)

        public RoadObject()
        {
        }

        /// <summary>
        /// Restores every field, including the shadow defaults and the references to the
        /// collection, animator and sprite. A field added to the class without a matching line here
        /// would carry its old value into the object's next use.
        /// </summary>
        public void Reset()
        {
            collection = null;
            flipHorizontal = false;
            invertXPos = false;
            typeInt = 0;
            xOffset = 0f;
            yOffset = 0f;
            ox = 0f;
            oy = 0f;
            fw = 0f;
            fh = 0f;
            w = 0f;
            h = 0f;
            yWorldPos = 0f;
            scaleFactor = 1.0f;
            roAnimator = null;
            shadowRotationRadians = 0f;
            shadowZoomX = 1f;
            shadowZoomY = DEFAULT_SHADOW_ZOOM_Y;
            shadowOffsetX = DEFAULT_SHADOW_OFFSET_X;
            shadowOffsetY = DEFAULT_SHADOW_OFFSET_Y;
            shadowSourceRect = null;

            originalScale = 1.0f;

            sprite = null;
            forceNoShadow = false;
        }
    }
}
