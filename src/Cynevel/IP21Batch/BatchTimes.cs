/*
 * Pairs a begin and end timestamp; the one-argument constructor leaves end at default(DateTime),
 * which is DateTime.MinValue.
 */
using System;

namespace Cynevel.IP21Batch
{
    public struct BatchTimes
    {
        public DateTime begin;
        public DateTime end;

        public BatchTimes(DateTime begin, DateTime end)
        {
            this.begin = begin;
            this.end = end;
        }

        public BatchTimes(DateTime begin)
        {
            this.begin = begin;
            this.end = new DateTime();
        }
    }
}
