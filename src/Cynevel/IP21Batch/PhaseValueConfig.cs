/*
 * XML-serialized phase entry: a name plus its ordered list of step configurations.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cynevel.IP21Batch
{
    public class PhaseValueConfig
    {

        public string Name = "PhaseName";

        public List<StepConfig> StepConfigs = new List<StepConfig>();

        public PhaseValueConfig()
        {

        }

    }

}
