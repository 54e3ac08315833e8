using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using BelnoTor;

namespace FannyGranny
{
    /// <summary>
    /// Roadside counterpart of RoadGeneratorDynamic: the road is practically endless, so road
    /// objects are generated SizeRoadObjectBuffer segments ahead of the player as it advances, into
    /// a ring of pooled lists, instead of the fixed array of the base. The ring is twice the buffer
    /// so the segments just behind the player stay for a wind back after a crash.
    /// </summary>
    class RoadSceneryGeneratorDynamic : RoadSceneryGenerator
    {
        private List<RoadObject>[] roadObjects;
        private int numRoadObjectsInMem;
        private int currentSegmentNum = 0;
        private int currentIndex = 0;

        public RoadSceneryGeneratorDynamic(Game1 theGame, Road theRoad, float numZones, float zoneSize, int roadSegmentSize,
                                           float depthOfField, float numTotalSegments, bool isGameActive)
            : base(theGame, theRoad, numZones, zoneSize, roadSegmentSize, depthOfField, numTotalSegments, isGameActive)
        {
            numRoadObjectsInMem = sizeRoadObjectBuffer * 2;
            roadObjects = new List<RoadObject>[numRoadObjectsInMem];
        }

        public override bool IsFixedSize()
        {
            return false;
        }

        public override void GenerateRoadObjects()
        {
            GenerateNextRoadObjects(0);
        }

        /// <summary>
        /// numToGenerate is how far the player's segment index has moved, backwards after a crash;
        /// the objects are then generated up to one buffer ahead of it.
        /// </summary>
        public override void GenerateNextRoadObjects(int numToGenerate)
        {
            currentIndex += numToGenerate;

            while (currentSegmentNum < currentIndex + sizeRoadObjectBuffer && currentSegmentNum < numTotalSegments)
            {
                int slot = currentSegmentNum % numRoadObjectsInMem;

                // The slot's previous segment is far behind the player: its objects go back to
                // their pools.
                List<RoadObject> roList = roadObjects[slot];
                if (roList != null)
                {
                    foreach (RoadObject ro in roList)
                    {
                        poolSprites.Return((AutomatedSprite)ro.sprite);
                        poolRoadObjects.Return(ro);
                    }
                    roList.Clear();
                    poolListRoadObjects.Return(roList);
                }

                roList = GenerateSegmentRoadObjects(currentSegmentNum, poolListRoadObjects.New("roList"));

                // Each object is drawn by a pooled sprite cut from its collection's sheet.
                foreach (RoadObject ro in roList)
                {
                    AutomatedSprite sprite = poolSprites.New("ros");
                    sprite.Init(GetRoadObjectTexture(ro.typeInt, ro.collection), Vector2.Zero, new Point((int)ro.fw, (int)ro.fh), 0,
                                Point.Zero, GetRoadObjectSpriteSheetDimensions(ro.typeInt, ro.collection), Vector2.Zero, null, 0);
                    ro.sprite = sprite;
                }
                roadObjects[slot] = roList;
                currentSegmentNum++;
            }
        }

        /// <summary>
        /// Only valid for segments still in the ring.
        /// </summary>
        public override List<RoadObject> GetRoadObjects(int worldSegmentNumber)
        {
            return roadObjects[worldSegmentNumber % numRoadObjectsInMem];
        }
    }
}
