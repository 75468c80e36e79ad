// Stand-in for AspenTech's Batch.21 application interface and its server: the server's data
// sources, areas and batches are read from AtBatch21.xml beside the plug-in's DLL.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace AtBatch21ApplicationInterface
{
    /// <summary>
    /// Deserializes AtBatch21.xml once, in the constructor, under root element AtBatch21, so a
    /// missing file throws there; name lookups give null when nothing matches.
    /// </summary>
    public class BatchDataSources
    {
        private List<BatchDataSource> dataSources;

        public BatchDataSources()
        {
            string dllpath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string datapath = Path.Combine (Path.GetDirectoryName (dllpath), "AtBatch21.xml");

            XmlSerializer serializer = new XmlSerializer (typeof (List<BatchDataSource>), new XmlRootAttribute ("AtBatch21"));
            using (FileStream stream = new FileStream (datapath, FileMode.Open, FileAccess.Read))
            {
                this.dataSources = (List<BatchDataSource>)serializer.Deserialize (stream);
            }
        }

        public BatchDataSource Item (string name)
        {
            return this.dataSources.Find (datasource => datasource.Name == name);
        }
    }

    public class BatchDataSource
    {
        public string Name;

        public Areas Areas = new Areas();
    }

    public class Areas : List<Area>
    {
        public Area Item (string name)
        {
            return this.Find (area => area.Name == name);
        }
    }

    public class Area
    {
        public string Name;

        public string StartTimeCharacteristic;

        public string EndTimeCharacteristic;

        public List<Batch> Batches = new List<Batch>();

        public BatchQuery BatchQuery { get; }

        public Area()
        {
            this.BatchQuery = new BatchQuery (this);
        }
    }
}
