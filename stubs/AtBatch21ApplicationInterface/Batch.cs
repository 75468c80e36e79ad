// Stand-in for AspenTech's Batch.21 application interface and its server: a batch, its subbatches
// and their characteristics, as read from AtBatch21.xml.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AtBatch21ApplicationInterface
{
    public class Batch
    {
        [XmlIgnore]
        public Area Area;

        public Characteristics Characteristics = new Characteristics();

        public List<Subbatch> Subbatches = new List<Subbatch>();
    }

    public class Subbatch
    {
        public string Name;

        public int Instance;

        public Characteristics Characteristics = new Characteristics();

        public List<Subbatch> Subbatches = new List<Subbatch>();
    }

    /// <summary>
    /// Each characteristic has one instance.
    /// </summary>
    public class Characteristics : List<Characteristic>, IAtCharacteristics
    {
        public Characteristic Item (object Index, int Instance = 0)
        {
            Characteristic characteristic = this.Find (item => item.Name == (string)Index);
            if (characteristic == null)
            {
                throw new ArgumentException (string.Format ("Characteristic {0} does not exist", Index));
            }
            return characteristic;
        }
    }

    public class Characteristic
    {
        public string Name;

        public dynamic Value;
    }
}
