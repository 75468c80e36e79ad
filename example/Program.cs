/*
 * Shows a host driving the plug-in Connection end to end. It parses an optional begin, interval
 * and count, then walks the node tree recursively, filling parallel lists of nodes, tags and
 * path-qualified tag names. It then reads current values, a historical grid and active batches
 * through the same connection. Index i stays aligned across the tag list, the name list and every
 * returned value array. All reads happen inside the using block, so the connection is disposed
 * when they finish.
 */
using System;
using System.Collections.Generic;
using Cynevel.IP21Batch;

namespace Cynevel.IP21Batch.Example
{
    /// <summary>
    /// Does the host's part: creates the plug-in's Connection, browses its nodes and tags, and reads
    /// current values, historical values and active batches.
    /// Arguments: [begin [interval [count]]], by default the last twelve hours hour by hour.
    /// </summary>
    public static class Program
    {
        public static void Main (string[] args)
        {
            TimeSpan interval = args.Length > 1 ? TimeSpan.Parse (args[1]) : TimeSpan.FromHours (1);
            // With the default one-hour interval, 13 samples cover twelve hours, counting both
            // ends.
            int count = args.Length > 2 ? int.Parse (args[2]) : 13;

            using (Connection connection = new Connection (""))
            {
                // A given begin is converted to UTC; otherwise the window starts twelve hours
                // before the connection's reported current time.
                DateTime begin = args.Length > 0 ? DateTime.Parse (args[0]).ToUniversalTime() : connection.GetCurrentTime().AddHours (-12);
                // End is the time of the last sample, not one interval past it: 13 samples at 1
                // hour give begin + 12 h.
                DateTime end = begin.AddTicks (interval.Ticks * (count - 1));

                Console.WriteLine ("Nodes and tags:");
                List<INode> nodes = new List<INode>();
                List<ITag> tags = new List<ITag>();
                List<string> tagNames = new List<string>();
                for (int i = 0; i < connection.GetNumNodes(); i++)
                {
                    Browse (connection.GetNode (i), "", nodes, tags, tagNames);
                }

                Console.WriteLine();
                Console.WriteLine ("Current values:");
                // Entry i matches tags[i] and tagNames[i] because Browse filled both lists in the
                // same order.
                object[] current = connection.ReadCurrentData (tags.ToArray());
                for (int i = 0; i < tags.Count; i++)
                {
                    Console.WriteLine ("  {0} = {1}", tagNames[i], current[i] ?? "(none)");
                }

                Console.WriteLine();
                Console.WriteLine ("Historical values from {0} every {1}:", begin.ToLocalTime(), interval);
                Console.WriteLine ("  time                 {0}", string.Join (" | ", tagNames));
                object[][] rows = connection.ReadHistoricalData (tags.ToArray(), begin, interval, count);
                for (int i = 0; i < count; i++)
                {
                    string[] values = Array.ConvertAll (rows[i], value => (value ?? "(none)").ToString());
                    Console.WriteLine ("  {0:yyyy-MM-dd HH:mm:ss}  {1}", begin.AddTicks (interval.Ticks * i).ToLocalTime(), string.Join (" | ", values));
                }

                Console.WriteLine();
                Console.WriteLine ("Active batches from {0} to {1}:", begin.ToLocalTime(), end.ToLocalTime());
                foreach (INode node in nodes)
                {
                    // Batch queries are given local times, while begin and end are held in UTC; a
                    // null result counts as no batches.
                    string[] batches = node.GetActiveBatches (begin.ToLocalTime(), end.ToLocalTime());
                    foreach (string batch in batches ?? new string[0])
                    {
                        BatchTimes times = node.GetBatchTimes (batch, end.ToLocalTime());
                        // An end equal to DateTime.MinValue is printed as a batch still running.
                        Console.WriteLine ("  {0}: {1} from {2} to {3}", node.GetName(), batch, times.begin,
                            times.end == DateTime.MinValue ? "(running)" : times.end.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Visits nodes depth-first, recording each node before its children, and builds paths such
        /// as "/A/B" for tags "/A/B/T".
        /// </summary>
        private static void Browse (INode node, string path, List<INode> nodes, List<ITag> tags, List<string> tagNames)
        {
            path = path + "/" + node.GetName();
            nodes.Add (node);
            List<string> names = new List<string>();
            for (int i = 0; i < node.GetNumTags(); i++)
            {
                ITag tag = node.GetTag (i);
                names.Add (tag.GetName());
                tags.Add (tag);
                tagNames.Add (path + "/" + tag.GetName());
            }
            Console.WriteLine ("  {0}  tags: {1}", path, names.Count > 0 ? string.Join (", ", names) : "(none)");
            for (int i = 0; i < node.GetNumNodes(); i++)
            {
                Browse (node.GetNode (i), path, nodes, tags, tagNames);
            }
        }
    }
}
