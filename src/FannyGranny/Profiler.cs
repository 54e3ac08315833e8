#region File Description
//-----------------------------------------------------------------------------
// Profiler.cs
//
//-----------------------------------------------------------------------------
#endregion


using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;

namespace FannyGranny
{
    /// <summary>
    /// Accumulates the time spent between Start and Stop calls.
    /// </summary>
    internal class Profiler
    {
        /// <summary>
        /// Measures time spent in code sections: each Profiler adds to the static AllProfilers list
        /// when constructed and adds up the seconds between each Start and its Stop. ProfileMarker
        /// wraps one such pair for a using block, starting the profiler when constructed and
        /// stopping it in Dispose. Print resets the total.
        /// </summary>
        public struct ProfileMarker : IDisposable
        {
            private Profiler profiler;

            public ProfileMarker(Profiler profiler)
            {
                this.profiler = profiler;
                profiler.Start();
            }


            public void Dispose()
            {
                profiler.Stop();
            }
        }



        /// <summary>
        /// Every Profiler created is added and none is removed in this class.
        /// </summary>
        public static List<Profiler> AllProfilers = new List<Profiler>();
        private string name;
        private double elapsedTime = 0;

        private Stopwatch stopwatch;

        public Profiler(string name)
        {
            this.name = name;
            AllProfilers.Add(this);
        }

        public void Start()
        {
            // A new stopwatch on each Start means Stop adds only the time since the latest Start.
            stopwatch = Stopwatch.StartNew();
        }

        public void Stop()
        {
            // Stop reads the stopwatch created by Start, so Start must have run first; calling
            // Stop twice adds overlapping time.
            elapsedTime += stopwatch.Elapsed.TotalSeconds;
        }

        public void Print(double totalTime)
        {
            // Clearing the total makes the next reading start from zero.
            elapsedTime = 0;
        }
    }
}
