/*
 * Times database work, plotting and the whole process with three shared stopwatches; Start/Stop
 * pairs add up until ResetProcessTimes zeroes all three.
 */
using System.Diagnostics;

namespace CyroRel.Core.Utilities
{
    public static class ProcessTimes
    {
        private static Stopwatch swPlotTime;
        private static Stopwatch swDatabaseTime;
        private static Stopwatch swTotalProcesstime;

        /// <summary>
        /// The stopwatches start out stopped, so the Get methods return 0 before any Start call.
        /// </summary>
        static ProcessTimes()
        {
            swPlotTime = new Stopwatch();
            swDatabaseTime = new Stopwatch();
            swTotalProcesstime = new Stopwatch();
        }

        /// <summary>
        /// Reset also stops a running stopwatch.
        /// </summary>
        public static void ResetProcessTimes()
        {
            swDatabaseTime.Reset();
            swPlotTime.Reset();
            swTotalProcesstime.Reset();
        }

        public static void StartDatabaseTime()
        {
            // Starting a running stopwatch changes nothing; each pair adds to the total, e.g. 40
            // ms then 25 ms reads 65.
            swDatabaseTime.Start();
        }

        public static void StartPlotTime()
        {
            swPlotTime.Start();
        }

        public static void StartTotalProcessTime()
        {
            swTotalProcesstime.Start();
        }

        public static void StopDatabaseTime()
        {
            swDatabaseTime.Stop();
        }

        public static void StopPlotTime()
        {
            swPlotTime.Stop();
        }

        public static void StopTotalProcessTime()
        {
            swTotalProcesstime.Stop();
        }


        public static long GetDatabaseTime()
        {
            // Readable while running; fractions of a millisecond are dropped.
            return swDatabaseTime.ElapsedMilliseconds;
        }

        public static long GetPlotTime()
        {
            return swPlotTime.ElapsedMilliseconds;
        }

        public static long GetTotalProcesstime()
        {
            return swTotalProcesstime.ElapsedMilliseconds;
        }
    }
}
