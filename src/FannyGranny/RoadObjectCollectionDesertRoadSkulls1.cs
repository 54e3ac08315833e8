/*
 * Supplies one kind of desert roadside object, a set of skulls, to the RoadObjectCollection base.
 * PopulateTextureList registers the desert sprite sheet. GetRoadObjectInternal takes a pooled
 * RoadObject and fills in fixed sprite, offset and scale values for type 0. The overrides
 * returning true, 10 and 50 give the base class its fixed settings for this collection.
 */
#region using directives

using ResourcePool;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace FannyGranny
{
    public class RoadObjectCollectionDesertRoadSkulls1 : RoadObjectCollection
    {
        #region Constants
        /// <summary>
        /// OFFSET_SKULLS_X and RND_OFFSET_SKULLS go to CalcXOffset together with the caller's
        /// offset to produce xOffset. OFFSET_SKULLS_Y is copied straight into yOffset.
        /// </summary>
        protected const float OFFSET_SKULLS_X = .5f;
        protected const float OFFSET_SKULLS_Y = 20f;
        protected const float RND_OFFSET_SKULLS = 4f;
        private const float SKULLS_SCALE = .25f;

        private const int NUM_OBJECTS = 1;
        #endregion

        #region Prop NumRoadObjectTypes
        /// <summary>
        /// Number of object types this collection can generate.
        /// </summary>
        public override int NumRoadObjectTypes
        {
            // This count matches the single case handled in GetRoadObjectInternal. Any other type
            // leaves the sprite values as AllocateRoadObject returned them.
            get { return NUM_OBJECTS; }
        }
        #endregion
        
        #region Constructor
		public RoadObjectCollectionDesertRoadSkulls1(Game1 theGame, Pool<RoadObject> pool)
            : base(theGame, pool)
		{
			
		}
        #endregion

        #region PopulateTextureList()
        /// <summary>
        /// Loads the desert sprite sheet
        /// </summary>
        protected override void PopulateTextureList()
        {
            this.listTextures.Add(
                theGame.Content.Load<Texture2D>("images/desert_sheet"));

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
            return 10;
        }
        #endregion

        #region GetNumberOfSegments()
        public override int GetNumberOfSegments()
        {
            return 50;
        }
        #endregion
        
        /// <summary>
        /// Create one set of skulls
        /// </summary>
        #region GetRoadObjectInternal()
        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            // The object comes from the pool given to the constructor. Fields this method doesn't
            // set, such as flipHorizontal, keep whatever the allocation gave them.
            RoadObject ro = AllocateRoadObject();
            ro.collection = this;
            ro.typeInt = type;
            switch (type)
            {
                case 0:
                    ro.ox = 1280;
                    ro.oy = 400;
                    ro.fw = 430;
                    ro.fh = 360;
                    ro.xOffset = this.CalcXOffset(OFFSET_SKULLS_X, RND_OFFSET_SKULLS, offset);
                    ro.scaleFactor = SKULLS_SCALE;
                    ro.yOffset = OFFSET_SKULLS_Y;
                    break;
            }
            switch (ePosition)
            {
                // Only the right side mirrors the x position, and the image itself is not flipped
                // here. Other positions leave invertXPos as allocated.
                case Position.rightOfRoad:
                    ro.invertXPos = true;
                    break;
            }
            return ro;
        }
        #endregion
    }
}
