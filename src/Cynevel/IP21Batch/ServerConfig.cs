/*
 * XML-serialized server entry: the data source name to open, its dialect, and the areas to load as
 * nodes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cynevel.IP21Batch
{
    public class ServerConfig
    {

        public string IP21ServerName = "serverExample";

        public DialectEnum Dialect;

        public List<NodeConfig> Nodes = new List<NodeConfig>();

        public ServerConfig()
        {

        }


    }

}
