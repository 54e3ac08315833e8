/*
 * Scatters snowy trees from the winter sprite sheet along the winter road. Unlike the fixed
 * collections, IsRandomPlacement returns true. GetInterval and GetNumberOfSegments each draw a
 * fresh roll from Game1.rnd on every call, so spacing and run length vary. GetRoadObjectInternal
 * fills a pooled RoadObject and, unlike the grassy trees, sets a full shadow from the class
 * constants.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    public class RoadObjectCollectionWinterRoadTrees : RoadObjectCollection
    {
        private const int NUM_OBJECTS = 1;

        protected const float SHADOW_OFFSET_X_TREE = 50;
        protected const float SHADOW_OFFSET_Y_TREE = -140;
        protected const float SHADOW_ZOOM_X_TREE = 0.8f;
        protected const float SHADOW_ZOOM_Y_TREE = 0.5f;
        /// <summary>
        /// The 30-degree rotation is converted to radians once, when the static field is
        /// initialised.
        /// </summary>
        protected static float SHADOW_ROTATION_TREE = MathHelper.ToRadians(30);


        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionWinterRoadTrees(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/winter_sheet"));
        }

        public override bool IsRandomPlacement()
        {
            return true;
        }

        public override int GetInterval()
        {
            // A roll of 0–4 picks 30, 40, 45, 55 or 60; for example, a roll of 2 gives 45. The
            // starting 10 survives only for a roll outside 0–4.
            int i = 10;
            int r = Game1.rnd.Next(5);

            switch (r)
            {
                case 0:
                    i = 30;
                    break;

                case 1:
                    i = 40;
                    break;

                case 2:
                    i = 45;
                    break;

                case 3:
                    i = 55;
                    break;

                case 4:
                    i = 60;
                    break;
            }

            return i;
        }

        public override int GetNumberOfSegments()
        {
            // Same pattern for run length: rolls 0–4 give 400, 600, 800, 1000 or 2000 segments.
            // The starting 100 survives only for a roll outside 0–4.
            int i = Game1.rnd.Next(5);
            int r = 100;

            switch (i)
            {
                case 0:
                    r = 400;
                    break;

                case 1:
                    r = 600;
                    break;

                case 2:
                    r = 800;
                    break;

                case 3:
                    r = 1000;
                    break;

                case 4:
                    r = 2000;
                    break;
            }

            return r;
        }

        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject ro = this.AllocateRoadObject();

            ro.collection = this;
            ro.typeInt = type;

            switch (type)
            {
                case 0:
                    ro.ox = 0;
                    ro.oy = 720;
                    ro.fw = 259;
                    ro.fh = 295;
                    // All shadow fields are set from the constants, so a tree on either side gets
                    // the same shadow values; only invertXPos below differs by side.
                    ro.xOffset = this.CalcXOffset(1, 8, offset);
                    ro.shadowRotationRadians = SHADOW_ROTATION_TREE;
                    ro.shadowOffsetX = SHADOW_OFFSET_X_TREE;
                    ro.shadowOffsetY = SHADOW_OFFSET_Y_TREE;
                    ro.shadowZoomY = SHADOW_ZOOM_Y_TREE;
                    ro.shadowZoomX = SHADOW_ZOOM_X_TREE;
                    break;
            }

            switch (ePosition)
            {
                case Position.rightOfRoad:
                    ro.invertXPos = true;
                    break;
            }

            return ro;
        }
    }
}
