#region File Description
//-----------------------------------------------------------------------------
// RoadObjectCollectionGrassyRoadFlowerPink.cs
//
//-----------------------------------------------------------------------------
#endregion


using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;




namespace FannyGranny
{
    /// <summary>
    /// A class to manage a collection of 6 flower types on the far shoulder of the road.
    /// This version mixes the flower types, or constantly uses the same flower type over
    /// a distance.
    /// The class is a combination of code from
    /// http://www.ziggyware.com/readarticle.php?article_id=130 and from the book
    /// Professional XNA Game Programming.
    /// </summary>
   
    public class RoadObjectCollectionGrassyRoadFlowerPink : RoadObjectCollection
    {
        /// <summary>
        /// There are 6 flower types, all taken from the same sheet.
        /// </summary>
        private const int NUM_OBJECTS = 6;

        /// <summary>
        /// Supplies six object types, all regions of the same grassy sheet, to the
        /// RoadObjectCollection base, placed every 8 segments over 600. Init picks at random either
        /// Single mode, which keeps one type, or Mixed mode, which moves on every 20 objects. It
        /// also picks a random starting type. GetRoadObjectInternal counts each object requested,
        /// advances the type in Mixed mode and picks the source rectangle from the current type
        /// rather than from its type argument. It then applies a shared scale and offset and
        /// mirrors for the right side.
        /// </summary>
        private const int SEGS_PER_COLOUR = 20;
        /// <summary>
        /// Index 0..5 of the type now in use; it also selects the source rectangle.
        /// </summary>
        private int currentCollection;
        /// <summary>
        /// Number of objects handed out since Init; Mixed mode tests it against SEGS_PER_COLOUR.
        /// </summary>
        private int currentSegNum;

        private float OFFSET_FLOWER = 1.2f; 
        private float SCALE_FLOWER = 0.74f;

        /// <summary>
        /// Single keeps currentCollection for the whole run; Mixed cycles it.
        /// </summary>
        enum eMode
        {
            Single = 0,
            Mixed = 1
        }

        /// <summary>
        /// Until Init runs, the collection is in Single mode with type 0.
        /// </summary>
        private eMode mode = eMode.Single;

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }

        public RoadObjectCollectionGrassyRoadFlowerPink(Game1 theGame,
                ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        public override void Init()
        {

            // Next(2) gives 0 or 1, so each mode has an even chance.
            int rndMode = Game1.rnd.Next(2);
            if (rndMode == 0)
            {
                mode = eMode.Single;
            }
            else
            {
                mode = eMode.Mixed;
            }

            // Next(6) gives 0..5, matching the six cases below.
            currentCollection = Game1.rnd.Next(6);
            currentSegNum = 0;
        }

        /// <summary>
        /// Six entries of the same sheet, so every type index 0..5 has a texture entry.
        /// </summary>
        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
        }

        public override bool IsRandomPlacement()
        {
            return false;
        }

        /// <summary>
        /// Flowers come every 8 segments, twice the hedge collection's spacing.
        /// </summary>
        public override int GetInterval()
        {
            return 8;
        }

        public override int GetNumberOfSegments()
        {
            return 600;
        }

        protected override RoadObject GetRoadObjectInternal(int type,
            RoadObjectCollection.Position ePosition, float offset)
        {
            // Counting before the test means the first change comes on the 20th object, not the
            // first.
            currentSegNum++;

            // Example: starting on type 4 in Mixed mode, objects 1..19 use 4, object 20 switches
            // to 5 and object 40 wraps to 0.
            if (mode == eMode.Mixed && currentSegNum % SEGS_PER_COLOUR == 0)
            {
                currentCollection = (currentCollection + 1) % 6;
            }

            RoadObject theRoadObject = AllocateRoadObject();

            theRoadObject.collection = this;
            // typeInt records the type actually drawn, which may differ from the type argument.
            theRoadObject.typeInt = currentCollection;

            // Every case is 680 x 80; only the origin on the sheet changes.
            switch (currentCollection)
            {
                case 0:
                    theRoadObject.ox = 1280;
                    theRoadObject.oy = 0;
                    theRoadObject.fw = 680;
                    theRoadObject.fh = 80;
                    break;
                    case 1:
                    theRoadObject.ox = 1280;
                    theRoadObject.oy = (1 * 80);
                    theRoadObject.fw = 680;
                    theRoadObject.fh = 80;
                    break;
                    case 2:
                    theRoadObject.ox = 0;
                    theRoadObject.oy = 802;
                    theRoadObject.fw = 680;
                    theRoadObject.fh = 80;
                    break;
                    case 3:
                    theRoadObject.ox = 1280;
                    theRoadObject.oy = (2 * 80);
                    theRoadObject.fw = 680;
                    theRoadObject.fh = 80;
                    break;
                    case 4:
                    theRoadObject.ox = 680;
                    theRoadObject.oy = 720;
                    theRoadObject.fw = 680;
                    theRoadObject.fh = 80;
                    break;
                    case 5:
                    theRoadObject.ox = 0;
                    theRoadObject.oy = 882;
                    theRoadObject.fw = 680;
                    theRoadObject.fh = 80;
                    break;
            }

            // Scale and offset are set after the switch, so they are the same for all six types.
            theRoadObject.scaleFactor = SCALE_FLOWER;

            theRoadObject.xOffset = CalcXOffset(OFFSET_FLOWER, 0, offset);

            // Only the right side is mirrored; for any other position invertXPos is not set here.
            switch(ePosition)
            {
                case Position.rightOfRoad:
                    theRoadObject.invertXPos = true;
                    break;
            }

            return theRoadObject;
        }
    }
}
