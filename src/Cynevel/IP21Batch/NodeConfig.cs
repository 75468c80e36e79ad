using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cynevel.IP21Batch
{
    /// <summary>
    /// One area or sub node; SubNodes nests the same type to any depth.
    /// </summary>
    public class NodeConfig
    {

        public string Name = "NodeName";

        public string Alias;

        public string BatchID = "BatchID";

        public string Status = "STATUS";

        /// <summary>
        /// The StatusValue fields are typed object, so XmlSerializer stores the value's type
        /// (xsi:type) alongside it and reads back the same type.
        /// </summary>
        public object StatusValueRunning = 1; //Value in this area that indicates that a batch is running (in string, int or double, depending on Dialect)

        public object StatusValueInterrupted; //Value in this area that indicates that a batch is interrupted (in string, int or double, depending on Dialect)

        public object StatusValueFinished = 0; //Value in this area that indicates that a batch is not running (in string, int or double, depending on Dialect)

        public int SubLevel; //0 for BatchUnits (sub node, e.g. BAT-101), 1 for Batches (sub node, e.g. BAT-101,2010-02-24_11:07:13.5)

        public int Instance; //0 for single monitoring. >0 for monitoring data history.

        public string FilterTag = ""; //Tag for filtering value

        public string FilterCompareValue = ""; //Value to be used in filtering comparing filter tag

        public bool SyntheticAreaFilterValueIDTag;

        public bool SyntheticBatchIDTag;

        public List<NodeConfig> SubNodes = new List<NodeConfig>();

        public List<PhaseValueConfig> PhaseValues = new List<PhaseValueConfig>();

        public NodeConfig()
        {

        }

    }
}
