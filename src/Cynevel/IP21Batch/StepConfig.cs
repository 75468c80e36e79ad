/*
 * XML-serialized step entry: a name, an instance number and the UseEndTimeAsStartTime flag.
 */
using System.Xml.Serialization;

namespace Cynevel.IP21Batch
{
    public class StepConfig
    {

        public string Name = "StepName";  
 
        public int Instance;

        public bool UseEndTimeAsStartTime;

        public StepConfig()
        {

        }

    }

}
