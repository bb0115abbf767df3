/*
 * Integer percent of current over total, rounded down; a zero total gives 0, so 2 of 3 gives 66.
 */
using System;

namespace RSSReader.Services
{
    public class ProgressCalculator
    {
        public static Int32 calcPercent(Int32 total, Int32 current)
        {
            if (total == 0)
                return 0;
            return (current * 100) / total;
        }
    }
}
