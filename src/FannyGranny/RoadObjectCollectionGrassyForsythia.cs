#region File Description
//-----------------------------------------------------------------------------
// RoadObjectCollectionGrassyForsythia.cs
//
//-----------------------------------------------------------------------------
#endregion


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;




namespace FannyGranny
{
    /// <summary>
    /// A class to manage a forsythia hedge on the far shoulder of the road
    /// This class is a combination of code from
    /// http://www.ziggyware.com/readarticle.php?article_id=130 and from the book
    /// Professional XNA Game Programming
    /// </summary>
   
    public class RoadObjectCollectionGrassyForsythia : RoadObjectCollection
    {
        /// <summary>
        /// There is a single object type: type 0.
        /// </summary>
        private const int NUM_OBJECTS = 1;

        /// <summary>
        /// Supplies the RoadObjectCollection base with a single object type: a 680 x 82 region of
        /// the grassy sheet, drawn at scale 0.75. It is placed every 4 segments over 600 segments
        /// rather than at random. GetRoadObjectInternal takes an object from the shared pool, fills
        /// in the source rectangle, scale and x offset, and mirrors it for the right side of the
        /// road. OFFSET is the base offset handed to CalcXOffset.
        /// </summary>
        private float OFFSET = 1.2f; 

        public override int NumRoadObjectTypes
        {
            get { return NUM_OBJECTS; }
        }

        public RoadObjectCollectionGrassyForsythia(Game1 theGame,
                ResourcePool.Pool<RoadObject> pool)
            : base(theGame, pool)
        {
        }

        /// <summary>
        /// One texture entry, matching the single type index 0.
        /// </summary>
        protected override void PopulateTextureList()
        {
            listTextures.Add(theGame.Content.Load<Texture2D>("images/grassy_sheet"));
        }

        public override bool IsRandomPlacement()
        {
            return false;
        }

        /// <summary>
        /// Fixed spacing: with IsRandomPlacement false, an object comes every 4 segments.
        /// </summary>
        public override int GetInterval()
        {
            return 4;
        }

        public override int GetNumberOfSegments()
        {
            return 600;
        }

        /// <summary>
        /// Only type 0 sets the rectangle and scale; the pooled object's other fields are left as
        /// AllocateRoadObject returns them.
        /// </summary>
        protected override RoadObject GetRoadObjectInternal(int type,
            RoadObjectCollection.Position ePosition, float offset)
        {
            RoadObject theRoadObject = AllocateRoadObject();

            theRoadObject.collection = this;
            theRoadObject.typeInt = type;

            switch (type)
            {
                case 0:
                    // Source rectangle on the sheet: origin (0, 720), 680 wide and 82 high.
                    theRoadObject.ox = 0;
                    theRoadObject.oy = 720;
                    theRoadObject.fw = 680;
                    theRoadObject.fh = 82;
                    theRoadObject.scaleFactor = 0.75f;
                    // The incoming offset is combined with OFFSET by the base CalcXOffset.
                    theRoadObject.xOffset = CalcXOffset(OFFSET, 0, offset); 
                    break;
            }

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
