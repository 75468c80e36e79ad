/*
 * Exposes configured batch servers to callers as a tree of INode objects and serves synthetic
 * BatchID, PhaseID and FilterID tag values. The constructor reads the XML file next to the
 * executing assembly and writes a default file when none exists. Only when the read succeeds does
 * it open each server's BatchDataSource and wrap it in a ServerNode. The read methods dispatch on
 * each tag's name to that tag's node. LogMessage appends to a .log file next to the assembly and
 * rotates it using Configuration.LogFileSize.
 */
using System;
using System.Collections.Generic;
using System.IO;

using AtBatch21ApplicationInterface;

namespace Cynevel.IP21Batch
{
    public class Connection : IDisposable
    {
        /// <summary>
        /// Stays null when the XML file exists but fails to parse. LogMessage checks this before
        /// rotating the log.
        /// </summary>
        public Configuration Configuration { get; private set; }

        private BatchDataSources BatchDataSources = new BatchDataSources();

        /// <summary>
        /// Holds only the servers whose data source opened. GetNode indexes into this list, so
        /// indices shift when a server fails.
        /// </summary>
        private List<ServerNode> ServerNodes = new List<ServerNode>();

        public Connection(string configuration)
        {
            //Set config path
            string dllpath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // The config path is the assembly path with its extension swapped, for example a .dll
            // becomes a .xml in the same folder.
            string configpath = Path.ChangeExtension (dllpath, ".xml");

            //Open XML-file
            this.Configuration = Cynevel.IP21Batch.Configuration.XMLRead (configpath);

            if (this.Configuration != null)
            {
                this.LogMessage ("Connection: Successfully read XML file.");
            }
            else
            {
                //Does the dll config-file exist?
                FileInfo fileInfo = new FileInfo (configpath);
                // The file is checked again because XMLRead returns null both for a missing file
                // and for a bad one.
                if (fileInfo.Exists)
                {
                    this.LogMessage ("Connection: Failed to read XML file, please verify the syntax in the XML file.");
                    return;
                }
                else //Save the default XML-file
                {
                    this.LogMessage ("Connection: XML file does not exists. Saving default XML file.");
                    this.Configuration = new Configuration();
                    // Writes the sample tree and returns without adding servers. The connection
                    // exposes no nodes until it is constructed again with an edited file.
                    this.Configuration.XMLSaveDefault (configpath);
                    return;
                }
            }

            //Add Servers
            foreach (ServerConfig serverconfig in this.Configuration.Servers)
            {      
                this.LogMessage (string.Format ("Connection: Try to connect to data source: {0}", serverconfig.IP21ServerName));
                //Open data source
                BatchDataSource batchdatasource = this.BatchDataSources.Item (serverconfig.IP21ServerName);
                if (batchdatasource != null)
                {
                    this.LogMessage (string.Format ("Connection: Succeeded connecting to data source: {0}", serverconfig.IP21ServerName));
                    this.ServerNodes.Add (new ServerNode (this, batchdatasource, serverconfig));
                }
                else
                {
                    this.LogMessage (string.Format ("Connection: Failed connecting to data source: {0}", serverconfig.IP21ServerName));
                }
            }
        }
        
        public void Dispose()
        {
        }
        
        /// <summary>
        /// Always reports UTC, not the server's local time.
        /// </summary>
        public DateTime GetCurrentTime()
        {
            return DateTime.UtcNow;
        }
        
        public int GetNumNodes()
        {
            return this.ServerNodes.Count;
        }

        public INode GetNode(int nodeIndex)
        {
            return this.ServerNodes[nodeIndex];
        }

        /// <summary>
        /// Returns one value per tag, in tag order. A tag whose name is not one of the three
        /// synthetic names leaves null in its slot. Every element must be a Tag, or the cast
        /// throws.
        /// </summary>
        public object[] ReadCurrentData(ITag[] tags)
        {
            object[] result = new object[tags.Length];

            for (int i = 0; i < tags.Length; i++)
            {
                Tag tag = (Tag)tags.GetValue(i);
                if (tag.GetName() == "BatchID")
                {
                    result[i] = tag.GetNode().GetCurrentSyntheticBatchID();
                }
                else if (tag.GetName() == "PhaseID")
                {
                    result[i] = tag.GetNode().GetCurrentSyntheticPhaseID();
                }
                else if (tag.GetName() == "FilterID")
                {
                    result[i] = tag.GetNode().GetCurrentSyntheticFilterID();
                }
            }

            return result;
        }

        public object[][] ReadHistoricalData(ITag[] tags, DateTime begin, TimeSpan interval, int numObservations)
        {
            // The result is indexed [observation][tag]. For example, 2 tags and 3 observations
            // give 3 rows of 2 values.
            object[][] result = new object[numObservations][];
            for (int i = 0; i < numObservations; i++)
            {
                result[i] = new object[tags.Length];
            }
            
            for (int i = 0; i < tags.Length; i++)
            {
                Tag tag = (Tag)tags.GetValue(i);

                // An unrecognised tag name keeps this array of nulls, so its column in the result
                // is all null.
                object[] data = new object[numObservations];
                if (tag.GetName() == "BatchID")
                {
                    data = tag.GetNode().GetHistoricalSyntheticBatchID(begin, interval, numObservations);
                }
                else if (tag.GetName() == "PhaseID")
                {
                    data = tag.GetNode().GetHistoricalSyntheticPhaseID(begin, interval, numObservations);
                }
                else if (tag.GetName() == "FilterID")
                {
                    data = tag.GetNode().GetHistoricalSyntheticFilterID(begin, interval, numObservations);
                }

                // Transposes the per-tag series into the observation-major result. This assumes
                // each node method returns at least numObservations values.
                for (int j = 0; j < numObservations; j++)
                {
                    result[j][i] = data[j];
                }
            }

            return result;
        }

        /// <summary>
        /// Tags do not support historical batch data.
        /// </summary>
        public object[] ReadBatchData(ITag[] tags, string batchId, DateTime hint)
        {
            return null;
        }
        
        /// <summary>
        /// No tags supports write.
        /// </summary>
        public void WriteHistoricalData(ITag[] tags, DateTime begin, TimeSpan interval, int numObservations, object[][] data)
        {
        }
        
        /// <summary>
        /// No tags supports write.
        /// </summary>
        public void WriteBatchData(ITag[] tags, string batchId, DateTime hint, object[] data)
        {
        }

        /// <summary>
        /// Each call resolves the path, may rotate, then opens, appends and closes the file, so no
        /// handle is held between messages.
        /// </summary>
        public void LogMessage(string logstring)
        {
            //Set log-path
            string dllpath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string logpath = Path.ChangeExtension (dllpath, ".log");

            //Backup old log
            FileInfo fileInfo = new FileInfo (logpath);
            // Rotation is skipped while Configuration is null, for example during a failed parse.
            // The log can then grow past the limit.
            if (fileInfo.Exists && (this.Configuration != null) && (fileInfo.Length > this.Configuration.LogFileSize * 1024 * 1024))
            {
                string backuplogPath = logpath + ".bak";
                // The copy overwrites any earlier .bak, so only one previous log is kept.
                File.Copy (logpath, backuplogPath, true);
                File.Delete (logpath);
            }

            //Write message
            using (System.IO.FileStream fileStream = new System.IO.FileStream (logpath, System.IO.FileMode.Append))
            {
                using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter (fileStream))
                {
                    // WriteLine plus the embedded "\n" leaves a blank line after every entry. The
                    // timestamp is local time with milliseconds and the hour offset.
                    streamWriter.WriteLine (string.Format ("{0} {1}\n", DateTime.UtcNow.ToLocalTime().ToString ("yyyy-MM-dd HH:mm:ss.fffzz"), logstring));
                }
            }
        }

    }
}
