/*
 * Supplies checkpoint-flag roadside objects for the base RoadObjectCollection. It loads two flag
 * textures but reports only one object type. On level 10, the texture lookup always uses the
 * second flag texture. GetRoadObjectInternal takes an object from AllocateRoadObject and fills in
 * fixed values for size, placement and shadow. A flag placed right of the road is mirrored to the
 * other side through invertXPos.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FannyGranny
{
    //---------------------------------------------
    // - Class: RoadObjectCollectionFlagsLeft
    //
    // - Description: Flag markers
    //---------------------------------------------
    class RoadObjectCollectionFlagsLeft : RoadObjectCollection
    {
        // parm
        protected const float OFFSET_FLAG = 0.5f;
        /// <summary>
        /// There is one object type, so the yellow texture at index 1 is reached only through the
        /// level check in GetRoadObjectTexture.
        /// </summary>
        const int NUM_OBJECTS = 1;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }


        /////////////////////////////////////////////
        // - Function: RoadObjectCollectionFlagsLeft
        //
        // - Description: constructor
        /////////////////////////////////////////////
        public RoadObjectCollectionFlagsLeft(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }


        /// ///////////////////////////////////////////
        // - Function: PopulateSpriteSheetDimensionsList
        //
        // - Description: Populates spritesheet dimensions
        /////////////////////////////////////////////
        protected override void PopulateSpriteSheetDimensionsList()
        {
            for (int i = 0; i < NumRoadObjectTypes; i++)
            {
                // One Point(6, 2) entry is added per object type, keeping this list the same
                // length as NumRoadObjectTypes.
                listSpriteSheetDimensions.Add(new Point(6, 2));
            }
        }

        public override Texture2D GetRoadObjectTexture(int type)
        {
            // On level 10, the type argument is ignored and every flag is drawn with the second
            // texture loaded in PopulateTextureList.
            if (theGame.GamePlayStateManager.Level == 10)
            {
                return base.GetRoadObjectTexture(1);
            }
            else
            {
                return base.GetRoadObjectTexture(type);
            }
        }
 

        /////////////////////////////////////////////
        // - Function: PopulateTextureList
        //
        // - Description: Populates textures
        /////////////////////////////////////////////
        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/flag_checkpoint"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/flag_checkpoint_yellow"));
        }


        /////////////////////////////////////////////
        // - Function: GetRoadObjectInternal
        //
        // - Description: Get Road Object Internal
        /////////////////////////////////////////////
        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition,
            float offset)
        {
            RoadObject obj = AllocateRoadObject();

            obj.collection = this;
            obj.typeInt = type;
            obj.ox = 0;
            obj.oy = 0;
            obj.fw = 200;
            obj.fh = 398;
            // The flag uses the fixed OFFSET_FLAG, so the offset argument has no effect here.
            obj.xOffset = OFFSET_FLAG;

            // shadow params
            obj.shadowSourceRect = SHADOW_RECT_FLAG;
            obj.shadowRotationRadians = SHADOW_ROTATION_FLAG;
            obj.shadowOffsetX = -90.0f;
            obj.shadowOffsetY = -10.0f;
            obj.shadowZoomX = 1.0f;
            // The shadow is kept at full width but squashed to a tenth of its height, and shifted
            // left by 90 and up by 10.
            obj.shadowZoomY = 0.1f;

            {
                Position e = ePosition;
                // Only rightOfRoad sets invertXPos. Any other position leaves it as
                // AllocateRoadObject returned it.
                if ((e == RoadObjectCollection.Position.rightOfRoad))
                {
                    obj.invertXPos = true;
                }
            }
         
            return obj;
        }
    }
}
