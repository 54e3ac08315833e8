/*
 * Base for sets of roadside objects: a subclass states how many object types it has, loads one
 * texture per type and fills in RoadObjects taken from a shared pool. The constructor fills the
 * texture and sprite-sheet lists through overridable methods, so list index equals type number.
 * Placement settings such as interval, segment count and random placement come from virtual
 * defaults that a subclass may replace.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FannyGranny
{
    public abstract class RoadObjectCollection
    {

        protected const float OFFSET_CACTUS = 0.1f;
        protected const float RND_OFFSET_CACTUS = 8f;
        protected const float OFFSET_TREE = 1.0f;
        protected const float RND_OFFSET_TREE = 8.0f;
        protected const float SHADOW_OFFSET_X_FLAG = -90;
        protected const float SHADOW_OFFSET_Y_FLAG = -10;
        protected const float SHADOW_ZOOM_X_FLAG = 1.0f;
        protected const float SHADOW_ZOOM_Y_FLAG = 0.1f;
        protected const float SHADOW_OFFSET_X_TREE_BLOSSOM = -5;
        protected const float SHADOW_OFFSET_Y_TREE_BLOSSOM = -35;
        protected const float SHADOW_ZOOM_X_TREE_BLOSSOM = 0.5f;
        protected const float SHADOW_ZOOM_Y_TREE_BLOSSOM = 0.5f;
        protected static float SHADOW_ROTATION_FLAG = MathHelper.ToRadians(3f);
        protected static Rectangle SHADOW_RECT_FLAG = new Rectangle(14, 8, 102, 100);
        protected static float SHADOW_ROTATION_TREE_BLOSSOM = MathHelper.ToRadians(93f);

        const int MAX_RAND = 10;
        protected Game1 theGame;
        protected List<Texture2D> listTextures;
        protected List<Point> listSpriteSheetDimensions;
        protected ResourcePool.Pool<RoadObject> poolRoadObjects;


        public enum Position
        {
            leftOfRoad,
            rightOfRoad,
            onRoad
        }

        public abstract int NumRoadObjectTypes { get; }

        /// <summary>
        /// Pooled objects are reused, so Reset clears what the previous user left before the
        /// subclass fills the object in.
        /// </summary>
        protected RoadObject AllocateRoadObject()
        {
            RoadObject ro = poolRoadObjects.New("RO");
            ro.Reset();
            return ro;
        }

        protected abstract RoadObject GetRoadObjectInternal(int type, Position ePosition, float offset);
        protected abstract void PopulateTextureList();

        public virtual bool IsFixedNumSegmentsAndIntervals() {
            return true;
        }

        public virtual bool IsRandomPlacement()
        {
            return false;

        }

        public virtual void Init(){
        }

        public virtual int GetInterval()
        {
            return MAX_RAND;
        }

        public virtual int GetNumberOfSegments()
        {
            return 100;
        }

        /// <summary>
        /// PopulateTextureList and NumRoadObjectTypes run here, before the subclass constructor
        /// body, so overrides can rely only on theGame and the pool set just above.
        /// </summary>
        public RoadObjectCollection(Game1 theGame, ResourcePool.Pool<RoadObject> pool)
        {
            this.theGame = theGame;
            poolRoadObjects = pool;
            listTextures = new List<Texture2D>(NumRoadObjectTypes);
            listSpriteSheetDimensions = new List<Point>(NumRoadObjectTypes);
            PopulateTextureList();
            PopulateSpriteSheetDimensionsList();
        }

        /// <summary>
        /// One 1 by 1 entry per type keeps this list the same length as listTextures.
        /// </summary>
        protected virtual void PopulateSpriteSheetDimensionsList()
        {
            for (int i = 0; i < NumRoadObjectTypes; i++)
            {
                listSpriteSheetDimensions.Add(new Point(1, 1));
            }

        }
        
        public RoadObject GetRoadObject(int type, Position ePosition, float offset)
        {
            // -1 stands for no object at this spot, so callers get null.
            if (type == -1)
                return null;

            return GetRoadObjectInternal(type, ePosition, offset);
        }

        public virtual Texture2D GetRoadObjectTexture(int type)
        {
            return listTextures[type];
        }

        public Point GetRoadObjectSpriteSheetDimensions(int type)
        {
            return listSpriteSheetDimensions[type];
        }

        /// <summary>
        /// Given that Next returns values below its argument, this is 1 divided by a whole number
        /// from 1 to MAX_RAND: 1, 1/2 and so on down to 1/10, so most results are 1/2 or less.
        /// </summary>
        protected float Rand()
        {
            return 1.0f / (Game1.rnd.Next(MAX_RAND) + 1);
        }

        /// <summary>
        /// Fixed placement adds a constant 0.2 to the two offsets. Random placement instead adds
        /// randOffset scaled by Rand: offset 1.0, outerOffset 0.5, randOffset 8 and Rand 1/4 give
        /// 3.5.
        /// </summary>
        protected float CalcXOffset(float offset, float randOffset, float outerOffset)
        {
            //if static positions use simple calc depending on road position
            if (!IsRandomPlacement())
                return (offset + outerOffset + 0.2f);
            else //otherwise use a more complicated and random calc
                return (offset + outerOffset + (randOffset * Rand()));

        }
    }


}
