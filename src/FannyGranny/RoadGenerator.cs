/*
 * Builds the whole road up front as a list of segments, one zone at a time, and then serves
 * segments from that list by index. For each zone it picks a height state and a curve state, draws
 * a random rise or bend scaled by the difficulty's maximum, and eases into that change over the
 * zone's segments along a half sine wave. The running height and curve carry over from zone to
 * zone, so the road stays continuous, and the states then step through small transition tables.
 * GenerateRoad must run before GetSegment, which only reads the list.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace FannyGranny
{
  class RoadGenerator
  {
    #region Fields

    const int MAX_RAND = 10;
    /// <summary>
    /// Each table has four entries, one per difficulty index read by the properties below, so the
    /// difficulty cast to int must stay between 0 and 3.
    /// </summary>
    float[] arrMaxHeights = { 2000, 8200, 9500, 10000};
    float[] arrMinHeights = { 100, 2000, 6000, 8000 };
    float[] arrMaxCurves = { 200, 400, 400, 800 };
    float[] arrMinCurves = { 0, 100, 150, 200 };

    /// <summary>
    /// Compared with Rand(), which is below 0.8 unless it returns exactly 1, so a state change is
    /// taken nine times in ten.
    /// </summary>
    protected float curvy = 0.8f;
    protected float mountainy = 0.8f;
    protected float numZones;
    protected float zoneSize;
    protected int roadSegmentSize;
    protected float depthOfField;

    protected float numTotalSegments; 

    protected Game1 theGame;
    protected Road theRoad;
    private float maxWorldPosY;

    Random rnd = new Random();

    protected bool isForceStraight;

    public List<RoadSegment> road = new List<RoadSegment>();
    #endregion

    #region Properties

    public float MinHeight
    {
      get { return arrMinHeights[(int)(theGame.Options.Difficulty)]; }
    }

    public float MaxHeight
    {
      get { return arrMaxHeights[(int)(theGame.Options.Difficulty)]; }
    }

    public float MinCurve
    {
      get { return arrMinCurves[(int)(theGame.Options.Difficulty)]; }
    }

    public float MaxCurve
    {
      get { return arrMaxCurves[(int)(theGame.Options.Difficulty)]; }
    }

    public float MaxWorldPosY
    {
      get { return maxWorldPosY; }
    }

    public float NumTotalSegments
    {
      get { return numTotalSegments; }
      set { numTotalSegments = value; }
    }

    public bool IsForceStraight
    {
      get { return isForceStraight; }
      set { isForceStraight = value; }
    }

    #endregion

    /// <summary>
    /// Both totals come from virtual methods called here, so an override runs before any derived
    /// constructor body and can rely only on its arguments. For example, 10 zones of 100 segments
    /// give 1000 segments, and a segment size of 200 then gives a MaxWorldPosY of 200000.
    /// </summary>
    public RoadGenerator(Game1 theGame, Road theRoad, float numZones, float zoneSize, int roadSegmentSize, float depthOfField)
    {
      this.theGame = theGame;
      this.theRoad = theRoad;

      this.roadSegmentSize = roadSegmentSize;

      this.numZones = numZones;
      this.zoneSize = zoneSize;
      this.depthOfField = depthOfField;

      this.numTotalSegments = CalcNumTotalSegments(numZones, zoneSize);
      this.maxWorldPosY = CalcMaxWorldPosY(numTotalSegments, roadSegmentSize);


    }

    public virtual float CalcNumTotalSegments(float numZones, float zoneSize)
    {
      return numZones * zoneSize;
    }

    public virtual float CalcMaxWorldPosY(float numTotalSegments, int roadSegmentSize)
    {
      return numTotalSegments * roadSegmentSize;
    }

    /// <summary>
    /// Returns 1/(n+1) for n from 0 to 9, so each of the values 1, 0.5, 0.333 down to 0.1 comes up
    /// with a chance of one in ten.
    /// </summary>
    protected float Rand()
    {
      return (1.0f / ((rnd.Next(MAX_RAND) + 1)));
    }

    /// <summary>
    /// Indexes the list that GenerateRoad filled; a number outside it makes the List indexer throw.
    /// </summary>
    public virtual RoadSegment GetSegment(int worldSegmentNumber)
    {
      return road[worldSegmentNumber];
    }

    public virtual void GenerateNextSegments(int numToGenerate, int currentSegmentIndex, int prevStartIndex)
    {
    }

    public virtual void GenerateRoad()
    {
      // STATES
      int HeightState = 0;
      // Rows are the current state and columns the choices: column 0 goes back to flat, and
      // columns 1 and 2 pick a change. From flat a change can rise (1) or fall (2), after a rise
      // it falls, and after a fall it rises; in the curve table 1 bends negative and 2 positive.
      int[,] arrHeightStates = { 
                { 0, 1, 2 }, 
                { 0, 2, 2 }, 
                { 0, 1, 1 } 
                         };
      int CurveState = 0;
      int[,] arrCurveStates = { 
                { 0, 1, 2 }, 
                { 0, 2, 2 }, 
                { 0, 1, 1 } 
                         };

      float y = 0;
      float curve = 0;

      int numTotal = 0;

      for (int i = 0; i < (int)numZones; i++)
      {
        float zoneHeight = 0;
        switch (HeightState)
        {
          case 0:
            zoneHeight = 0;
            break;
          case 1:
            zoneHeight = MaxHeight * Rand();
            break;
          case 2:
            zoneHeight = -MaxHeight * Rand();
            break;
        }
        float zoneCurve = 0;
        switch (CurveState)
        {
          case 0:
            zoneCurve = 0;
            break;
          case 1:
            zoneCurve = -MaxCurve * Rand();
            break;
          case 2:
            zoneCurve = MaxCurve * Rand();
            break;
        }
        for (int j = 0; j < zoneSize; j++)
        {
          RoadSegment segment = new RoadSegment();
          // At j = 0 the sine term is -1, so the segment starts at y; at j = zoneSize/2 it is 0,
          // which gives y + zoneHeight/2; it nears y + zoneHeight at the last segment. For
          // example, zoneHeight 1000, zoneSize 100 and j = 50 give y + 500.
          segment.height = y + (zoneHeight / 2) * (1 + (float)Math.Sin(j / zoneSize * Math.PI - Math.PI / 2));
          segment.curve = curve + (zoneCurve / 2) * (1 + (float)Math.Sin(j / zoneSize * Math.PI - Math.PI / 2));
          road.Add(segment);
          numTotal++;
        }
        // Carries the full zone change forward, so the next zone starts where this zone's easing
        // ends.
        y += zoneHeight;
        curve += zoneCurve;

        if (Rand() < mountainy)
        {
          // Math.Round(Rand()) is 1 only when Rand() returns 1, because 0.5 rounds to the even 0,
          // so column 1 is picked nine times in ten and column 2 once.
          HeightState = arrHeightStates[HeightState, 1 + (int)Math.Round(Rand())];
        }
        else
        {
          HeightState = arrHeightStates[HeightState, 0];
        }
        if (Rand() < curvy)
        {
          CurveState = arrCurveStates[CurveState, 1 + (int)Math.Round(Rand())];
        }
        else
        {
          CurveState = arrCurveStates[CurveState, 0];
        }
      }
    }
  }
}
