/*
 * Builds each test's inputs. Connect stamps Now, clears the log and lets the caller write, remove
 * or break the configuration. It then serializes the example batch data, with every time an hour
 * offset from Now, and only after that constructs the Connection. ExampleConfiguration gives the
 * matching configuration, plus a server and an area that the data lacks. Tests run one at a time
 * because they share these files and the static Now.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AtBatch21ApplicationInterface;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Cynevel.IP21Batch.Tests
{
    /// <summary>
    /// Writes the plug-in's configuration and the Batch.21 stand-in's data beside the plug-in's DLL.
    /// Example data, in hours from Now, area Area1 filtered on FILTER "A|B":
    /// B0 (A) -30..-28; B1 (A) -10.5..-6.5 with Step1 -10.5, Step2 -8.5..-7.5, U1#1 -10.5..-10, U1#2 -9.75..-7.25 (PRODUCT X);
    /// B4 (B) -5.75..-4.75 with U1#1; B2 (B) running since -4.5 with Step1 -4.5, Step2 since -1.5, U1#2 since -4.25 (PRODUCT Y);
    /// B3 (C) running since -3.5. Area2 holds B5 -3..-2 only.
    /// </summary>
    internal static class Plugin
    {
        /// <summary>
        /// The stub reads AtBatch21.xml beside its own assembly, but the file is written beside
        /// Connection's, so both assemblies must share this folder.
        /// </summary>
        public static readonly string Folder = Path.GetDirectoryName (typeof (Connection).Assembly.Location);

        public static readonly string ConfigurationPath = Path.Combine (Folder, "Cynevel.IP21Batch.xml");

        public static readonly string LogPath = Path.Combine (Folder, "Cynevel.IP21Batch.log");

        /// <summary>
        /// Tests build expected times from this base, because a later DateTime.Now would be off by
        /// the elapsed time.
        /// </summary>
        public static DateTime Now;

        /// <summary>
        /// Writes the configuration file by the given action (XMLSave, File.Delete, ...) and the example
        /// data, then creates the Connection as the host does.
        /// </summary>
        public static Connection Connect (Action<string> writeConfiguration)
        {
            Now = DateTime.Now;
            // This makes Log() and the assertions see only this connection's messages.
            File.Delete (LogPath);
            writeConfiguration (ConfigurationPath);

            Area area1 = new Area { Name = "Area1", StartTimeCharacteristic = "START TIME", EndTimeCharacteristic = "END TIME" };
            // Null ends leave B2 and B3 running; status 1 and exit RUNNING mark them for the two
            // status characteristics the tests configure.
            area1.Batches.AddRange (new[] {
                Batch ("B0", "A", 0, "SUCCESSFUL", -30, -28),
                Batch ("B1", "A", 0, "SUCCESSFUL", -10.5, -6.5, Subbatch ("Step1", 0, -10.5, -8.5), Subbatch ("Step2", 0, -8.5, -7.5),
                    Subbatch ("U1", 1, -10.5, -10, "PRODUCT", "Y"), Subbatch ("U1", 2, -9.75, -7.25, "PRODUCT", "X")),
                Batch ("B4", "B", 0, "UNSUCCESSFUL", -5.75, -4.75, Subbatch ("U1", 1, -5.5, -5)),
                Batch ("B2", "B", 1, "RUNNING", -4.5, null, Subbatch ("Step1", 0, -4.5, -2.5), Subbatch ("Step2", 0, -1.5, null),
                    Subbatch ("U1", 2, -4.25, null, "PRODUCT", "Y")),
                Batch ("B3", "C", 1, "RUNNING", -3.5, null, Subbatch ("U1", 2, -3.5, null)) });
            Area area2 = new Area { Name = "Area2", StartTimeCharacteristic = "START TIME", EndTimeCharacteristic = "END TIME" };
            area2.Batches.Add (Batch ("B5", "A", 0, "SUCCESSFUL", -3, -2));
            BatchDataSource dataSource = new BatchDataSource { Name = "Server1" };
            dataSource.Areas.AddRange (new[] { area1, area2 });

            // Uses the same element type and root as the stub's reader; FileMode.Create replaces
            // the previous test's data.
            XmlSerializer serializer = new XmlSerializer (typeof (List<BatchDataSource>), new XmlRootAttribute ("AtBatch21"));
            using (FileStream stream = new FileStream (Path.Combine (Folder, "AtBatch21.xml"), FileMode.Create))
            {
                serializer.Serialize (stream, new List<BatchDataSource> { dataSource });
            }
            return new Connection ("");
        }

        /// <summary>
        /// Server1 with Area1 (alias "Line 1", all tags, Phase1 = Step1, Phase2 = Step2, sub node U1 of
        /// instance 2) and Area2 (FilterID only), and a data source and an area that the server lacks.
        /// </summary>
        public static Configuration ExampleConfiguration (DialectEnum dialect = DialectEnum.Standard, string status = "STATUS")
        {
            // A|B lets batches whose FILTER is A or B through, which gives B1, B4 and B2 in the
            // tests but never B3 (C). Status is STATUS or EXIT, depending on the test.
            NodeConfig area1 = new NodeConfig { Name = "Area1", Alias = "Line 1", Status = status, FilterTag = "FILTER", FilterCompareValue = "A|B",
                SyntheticBatchIDTag = true, SyntheticAreaFilterValueIDTag = true };
            area1.PhaseValues.Add (Phase ("Phase1", "Step1"));
            area1.PhaseValues.Add (Phase ("Phase2", "Step2"));
            // Instance 2 limits this sub node to U1 subbatches of instance 2, so B4, which has
            // only instance 1, gives it nothing.
            area1.SubNodes.Add (new NodeConfig { Name = "U1", SubLevel = 1, Instance = 2, SyntheticBatchIDTag = true, SyntheticAreaFilterValueIDTag = true });

            Configuration configuration = new Configuration();
            configuration.Servers.Add (new ServerConfig { IP21ServerName = "Server1", Dialect = dialect });
            configuration.Servers[0].Nodes.AddRange (new[] { area1, new NodeConfig { Name = "Missing area" },
                new NodeConfig { Name = "Area2", SyntheticAreaFilterValueIDTag = true } });
            configuration.Servers.Add (new ServerConfig { IP21ServerName = "Missing server" });
            return configuration;
        }

        public static PhaseValueConfig Phase (string name, string step)
        {
            PhaseValueConfig phase = new PhaseValueConfig { Name = name };
            phase.StepConfigs.Add (new StepConfig { Name = step });
            return phase;
        }

        /// <summary>
        /// Collects the tags in index order, which the tests index into, with [1] being Area1's
        /// PhaseID.
        /// </summary>
        public static ITag[] Tags (INode node)
        {
            return Enumerable.Range (0, node.GetNumTags()).Select (node.GetTag).ToArray();
        }

        public static string Log()
        {
            return File.ReadAllText (LogPath);
        }

        /// <summary>
        /// Stores both a numeric STATUS and a textual EXIT, so either configured status
        /// characteristic finds a value.
        /// </summary>
        private static Batch Batch (string id, string filter, int status, string exit, double start, double? end, params Subbatch[] subbatches)
        {
            Batch batch = new Batch();
            batch.Characteristics.AddRange (Characteristics (start, end, "BatchID", id, "FILTER", filter, "STATUS", status, "EXIT", exit));
            batch.Subbatches.AddRange (subbatches);
            return batch;
        }

        private static Subbatch Subbatch (string name, int instance, double start, double? end, params object[] namesAndValues)
        {
            Subbatch subbatch = new Subbatch { Name = name, Instance = instance };
            subbatch.Characteristics.AddRange (Characteristics (start, end, namesAndValues));
            return subbatch;
        }

        /// <summary>
        /// END TIME is added only for a finite end, so a null end models a running batch or
        /// subbatch. The rest comes as name, value pairs: for example, PRODUCT, X adds one
        /// characteristic. An odd count throws at namesAndValues[i + 1].
        /// </summary>
        private static List<Characteristic> Characteristics (double start, double? end, params object[] namesAndValues)
        {
            List<Characteristic> characteristics = new List<Characteristic> { new Characteristic { Name = "START TIME", Value = Now.AddHours (start) } };
            if (end != null)
            {
                characteristics.Add (new Characteristic { Name = "END TIME", Value = Now.AddHours (end.Value) });
            }
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                characteristics.Add (new Characteristic { Name = (string)namesAndValues[i], Value = namesAndValues[i + 1] });
            }
            return characteristics;
        }
    }
}
