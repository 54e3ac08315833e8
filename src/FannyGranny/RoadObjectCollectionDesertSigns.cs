/*
 * Supplies three roadside sign objects for the road. PopulateTextureList loads their images.
 * GetRoadObjectInternal takes a RoadObject from AllocateRoadObject, fills in the values for the
 * requested type, and flips it for the right-hand side when asked.
 */
using BezierCurves;
using FannyGranny;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    class RoadObjectCollectionDesertSigns : RoadObjectCollection
    {
        /// <summary>
        /// Every sign type uses this same xOffset.
        /// </summary>
        protected const float OFFSET_SIGN = -0.55f;
        /// <summary>
        /// This is reported as NumRoadObjectTypes, so it has to match the three type cases and the
        /// three textures that are loaded.
        /// </summary>
        const int NUM_OBJECTS = 3;
        public override int NumRoadObjectTypes
        {
            get
            {
                return NUM_OBJECTS;
            }
        }

        public RoadObjectCollectionDesertSigns(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
            
        }

        protected override void PopulateTextureList()
        {
            // The signs are loaded in the same order as type cases 0 to 2 below.
            this.listTextures.Add(theGame.Content.Load<Texture2D>("images/sign1"));
            this.listTextures.Add(theGame.Content.Load<Texture2D>("images/sign2"));
            this.listTextures.Add(theGame.Content.Load<Texture2D>("images/sign3"));
        }

        protected override RoadObject GetRoadObjectInternal(int type, RoadObjectCollection.Position ePosition, float offset)
        {
            RoadObject theObject = AllocateRoadObject();
            theObject.collection = this;
            // A type outside 0 to 2 matches no case, so the object comes back with only collection
            // and typeInt assigned here.
            theObject.typeInt = type;

            // simplified notation as collision is later easy to handle by ray tracing
            switch (type)
            {
                // All three cases set ox and oy to 0 and xOffset to OFFSET_SIGN; only fw and fh
                // differ between them.
                case 0: // sign1
                    theObject.ox = 0;
                    theObject.oy = 0;
                    theObject.fw = 264;
                    theObject.fh = 128;
                    theObject.xOffset = OFFSET_SIGN;
                    break;
                case 1: // sign2
                    theObject.ox = 0;
                    theObject.oy = 0;
                    theObject.fw = 396;
                    theObject.fh = 441;
                    theObject.xOffset = OFFSET_SIGN;
                    break;
                case 2: // sign3
                    theObject.ox = 0;
                    theObject.oy = 0;
                    theObject.fw = 320;
                    theObject.fh = 244;
                    theObject.xOffset = OFFSET_SIGN;
                    break;
            }

            // Only rightOfRoad is handled here; any other position leaves invertXPos as
            // AllocateRoadObject returned it.
            switch (ePosition)
            {
                case Position.rightOfRoad: theObject.invertXPos = true; break;
            }

            return theObject;
        }
    }
}
