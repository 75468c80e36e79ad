/*
 * Wraps one opened BatchDataSource as a top-level INode and builds one Node for each configured
 * area that the data source can resolve. The server itself carries no tags and reports no batches.
 * Its data is reached through its child nodes.
 */
using System;
using System.Collections.Generic;
using AtBatch21ApplicationInterface;

namespace Cynevel.IP21Batch
{
    /// <summary>
    /// Maps to an IP21 Batch DataSource.
    /// </summary>
    public class ServerNode : INode
    {
        public Connection Connection
        {
            get;
            private set;
        }

        public BatchDataSource BatchDataSource
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public DialectEnum Dialect
        {
            get;
            private set;
        }

        public string Alias
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds only the areas that resolved, in configuration order. GetNode indexes into this
        /// list.
        /// </summary>
        private List<Node> nodes = new List<Node>();

        public ServerNode(Connection connection, BatchDataSource batchdatasource, ServerConfig serverconfig)
        {
            this.Connection = connection;
            this.BatchDataSource = batchdatasource;
            this.Name = serverconfig.IP21ServerName;
            this.Dialect = serverconfig.Dialect;

            foreach (NodeConfig nodeconfig in serverconfig.Nodes)
            {
                this.Connection.LogMessage (string.Format ("ServerNode::ServerNode: Try to add area: {0}", nodeconfig.Name));
                // Looks up the area by its configured name. A null result means the area is logged
                // and left out, and building continues with the next area.
                Area batcharea = this.BatchDataSource.Areas.Item (nodeconfig.Name);
                if (batcharea != null)
                {
                    // Areas at this level are created with null as the first argument and share
                    // this server's dialect and Connection.
                    this.nodes.Add (new Node (null, this.Connection, batcharea, nodeconfig, this.Dialect));
                    this.Connection.LogMessage (string.Format ("ServerNode::ServerNode: Succeeded adding area: {0}", nodeconfig.Name));
                }
                else
                {
                    this.Connection.LogMessage (string.Format ("ServerNode::ServerNode: Failed to add area: {0}", nodeconfig.Name));
                }
            }
        }

        public string GetName()
        {
            // Returns the Alias when it has text. An empty or null Alias falls back to the server
            // name.
            if (string.IsNullOrEmpty (this.Alias))
            {
                return this.Name;
            }
            else
            {
                return this.Alias;
            }
        }

        public int GetNumNodes()
        {
            return this.nodes.Count;
        }

        public INode GetNode (int nodeIndex)
        {
            return this.nodes[nodeIndex];
        }

        /// <summary>
        /// The server exposes no tags of its own, so GetTag has nothing to index and returns null.
        /// </summary>
        public int GetNumTags()
        {
            return 0;
        }

        public ITag GetTag (int tagIndex)
        {
            return null;
        }

        public string[] GetActiveBatches (DateTime begin, DateTime end)
        {
            return null;
        }

        /// <summary>
        /// Returns a default BatchTimes, whose begin and end are both DateTime.MinValue.
        /// </summary>
        public BatchTimes GetBatchTimes (string batchId, DateTime hint)
        {
            return new BatchTimes();
        }

    }

}
