/*
 * Supplies checkpoint flag road objects from a shared pool, with one object type and two textures,
 * normal and yellow. GetRoadObjectTexture forces texture index 1 on level 10 whatever type is
 * asked for. GetRoadObjectInternal sets the flag's frame size, horizontal offset and flat shadow,
 * and for the right side of the road it sets invertXPos.
 */
namespace FannyGranny
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class RoadObjectCollectionFlagsRight : RoadObjectCollection
    {
        protected const float OFFSET_FLAG = -0.47f;

        private const int NUM_OBJECTS = 1;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }

        public RoadObjectCollectionFlagsRight(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        protected override void PopulateSpriteSheetDimensionsList()
        {
            for (int i = 0; i < NumRoadObjectTypes; i++)
            {
                // One entry is added for each object type, so with NUM_OBJECTS = 1 the list gets a
                // single entry.
                listSpriteSheetDimensions.Add(new Point(6, 2));
            }
        }

        public override Texture2D GetRoadObjectTexture(int type)
        {
            //100% yellow flag at last level
            if (theGame.GamePlayStateManager.Level == 10)
            {
                // Index 1 is the second texture that PopulateTextureList loads, the yellow flag
                // image.
                return base.GetRoadObjectTexture(1);
            }
            else
            {
                return base.GetRoadObjectTexture(type);
            }
        }

        protected override void PopulateTextureList()
        {
            // The order in which the textures are added sets their indexes: 0 is the normal flag
            // and 1 is the yellow flag.
            listTextures.Add(theGame.Content.Load<Texture2D>("images/flag_checkpoint"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/flag_checkpoint_yellow"));
        }

        protected override RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset)
        {
            RoadObject roadObject = AllocateRoadObject();

            roadObject.collection = this;
            roadObject.typeInt = type;
            roadObject.ox = 0;
            roadObject.oy = 0;
            roadObject.fw = 200;
            roadObject.fh = 398;
            roadObject.xOffset = OFFSET_FLAG;

            roadObject.shadowSourceRect = SHADOW_RECT_FLAG;
            roadObject.shadowRotationRadians = SHADOW_ROTATION_FLAG;
            roadObject.shadowOffsetX = -90;
            roadObject.shadowOffsetY = -10;
            roadObject.shadowZoomX = 1;
            // With a zoom of 1 across and 0.1 down, the shadow is drawn as a thin, flattened band.
            roadObject.shadowZoomY = 0.1f;

            switch (ePosition)
            {
                case Position.leftOfRoad:
                    break;
                case Position.rightOfRoad:
                    // The leftOfRoad case keeps the default placement, and only rightOfRoad
                    // changes a field.
                    roadObject.invertXPos = true;            //switch x position to make left of road meanigful

                    break;

            }

            return roadObject;
        }
    }
}
