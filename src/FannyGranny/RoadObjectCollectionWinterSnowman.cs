/*
 * Supplies winter roadside objects to the RoadObjectCollection base, choosing at random between a
 * snowman (case 0) and an object set up with the TREE shadow constants (case 1), both cut from the
 * winter sprite sheet. PopulateTextureList registers that sheet twice, matching the two object
 * types. GetRoadObjectInternal fills a pooled RoadObject with the chosen object's sprite, offset,
 * scale and shadow values. Objects on the right of the road are mirrored both in position and in
 * image.
 */
#region using directives

using ResourcePool;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace FannyGranny
{
    public class RoadObjectCollectionWinterSnowman : RoadObjectCollection
    {
        #region Constants
        protected const float OFFSET_SNOWMAN_X = .45f;
        protected const float OFFSET_SNOWMAN_Y = 0f;
        protected const float RND_OFFSET_SNOWMAN = 1.5f;
        private const float SNOWMAN_SCALE = .55f;

        protected const float SHADOW_OFFSET_X_TREE = 50f;
        protected const float SHADOW_OFFSET_Y_TREE = -140f;

        /// <summary>
        /// This is static rather than const because MathHelper.ToRadians is a method call, which a
        /// constant can't hold. 30 degrees is about 0.524 radians.
        /// </summary>
        protected static float SHADOW_ROTATION_TREE = MathHelper.ToRadians(30f);
        protected const float SHADOW_ZOOM_X_TREE = .8f;
        protected const float SHADOW_ZOOM_Y_TREE = 0.5f;

        private const int NUM_OBJECTS = 2;
        #endregion

        #region Prop NumRoadObjectTypes
        /// <summary>
        /// Number of object types this collection can generate.
        /// </summary>
        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }
        #endregion

        #region Constructor
		public RoadObjectCollectionWinterSnowman(Game1 theGame, Pool<RoadObject> pool)
            : base(theGame, pool)
		{
			
		}
        #endregion

        #region PopulateTextureList
        /// <summary>
        /// Loads the textures this collection draws its objects from.
        /// </summary>
        protected override void PopulateTextureList()
        {
            // The same sheet is added twice, so the list holds two entries to match NUM_OBJECTS.
            this.listTextures.Add(
                theGame.Content.Load<Texture2D>("images/winter_sheet"));
            this.listTextures.Add(
                theGame.Content.Load<Texture2D>("images/winter_sheet"));

        }
        #endregion

        #region IsRandomPlacement()
        public override bool IsRandomPlacement()
        {
            return true;
        }
        #endregion

        #region GetInterval()
        public override int GetInterval()
        {
            return 2;
        }
        #endregion

        #region GetNumberOfSegments()
        public override int GetNumberOfSegments()
        {
            return 2;
        }
        #endregion
        
        /// <summary>
        /// Creates one randomly chosen winter road object
        /// </summary>
        #region GetRoadObjectInternal()
        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject ro = AllocateRoadObject();
            ro.collection = this;
            // The type argument is ignored. Game1.rnd.Next(2) returns 0 or 1, so each call picks
            // one of the two objects at random, and typeInt records the actual choice.
            int i = Game1.rnd.Next(NUM_OBJECTS);
            ro.typeInt = i;
            switch (i)
            {
                case 0:
                    ro.ox = 259;
                    ro.oy = 720;
                    ro.fw = 114;
                    ro.fh = 230;
                    // The snowman uses a small random spread of 1.5 around 0.45. Its yOffset is
                    // set to 0 directly rather than taken from OFFSET_SNOWMAN_Y, which has the
                    // same value.
                    ro.xOffset = this.CalcXOffset(OFFSET_SNOWMAN_X, RND_OFFSET_SNOWMAN, offset);
                    ro.scaleFactor = SNOWMAN_SCALE;
                    ro.yOffset = 0f;
                    break;
                case 1:
                    ro.ox = 0;
                    ro.oy = 720;
                    ro.fw = 259;
                    ro.fh = 295;
                    // Case 1 passes literals instead of constants: a base offset of 1 and a random
                    // spread of 8, much wider than the snowman's. It sets no scaleFactor or
                    // yOffset, so those keep their allocated values.
                    ro.xOffset = this.CalcXOffset(1f, 8, offset);
                    // The shadow is rotated 30 degrees, moved by (50, -140) and squashed to 80%
                    // width and 50% height. The snowman case sets none of these shadow fields.
                    ro.shadowRotationRadians = SHADOW_ROTATION_TREE;
                    ro.shadowOffsetX = SHADOW_OFFSET_X_TREE;
                    ro.shadowOffsetY = SHADOW_OFFSET_Y_TREE;
                    ro.shadowZoomY = SHADOW_ZOOM_Y_TREE;
                    ro.shadowZoomX = SHADOW_ZOOM_X_TREE;
                    break;
            }
            switch (ePosition)
            {
                // Right-side objects are moved to the mirrored x position and also drawn flipped,
                // so the sprite is mirrored along with its placement.
                case Position.rightOfRoad:
                    ro.invertXPos = true;
                    ro.flipHorizontal = true;
                    break;
            }
            return ro;
        }
        #endregion
    }
}
