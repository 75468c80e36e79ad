/*
 * These xUnit tests drive the plug-in's Connection end to end. Most tests have Plugin.Connect
 * write a configuration (the example one, a changed copy, broken XML or none) along with the
 * example batch data. They then browse nodes, read current or hourly historical tag values, ask
 * for active batches and batch times, or read the log. Expected values are traced from Plugin's
 * example data through the configured filter, phases and sub node.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Cynevel.IP21Batch.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Shorthand for an empty value in expected rows; it is typed object so that those arrays
        /// become object[] alongside the strings.
        /// </summary>
        private static readonly object N = null;

        [Fact]
        public void StartWritesDefaultConfigurationFirstThenConnectsWhatTheServerHolds()
        {
            // File.Delete leaves no configuration, so the Connection offers no server, and
            // afterwards a configuration of two example servers can be read back from the path.
            using (Connection connection = Plugin.Connect (File.Delete))
            {
                Assert.Equal (0, connection.GetNumNodes());
                Assert.Equal (new[] { "Example server name 1", "Example server name2" },
                    Configuration.XMLRead (Plugin.ConfigurationPath).Servers.Select (server => server.IP21ServerName));
            }

            using (Connection connection = Plugin.Connect (Plugin.ExampleConfiguration().XMLSave))
            {
                // Server1 exists in the data but Missing server does not, and of Server1's three
                // areas Missing area is absent. That leaves one server node holding Area1 and
                // Area2, and both failures are logged.
                Assert.Equal (1, connection.GetNumNodes());
                Assert.Equal (2, connection.GetNode (0).GetNumNodes());
                Assert.Contains ("Failed to add area: Missing area", Plugin.Log());
                Assert.Contains ("Failed connecting to data source: Missing server", Plugin.Log());
            }
        }

        [Fact]
        public void StartWithInvalidConfigurationLogsFailureAndOffersNoNodes()
        {
            // The unclosed XML fails to parse; the failure is logged and no server node is
            // offered.
            using (Connection connection = Plugin.Connect (path => File.WriteAllText (path, "<Configuration><Servers>")))
            {
                Assert.Equal (0, connection.GetNumNodes());
                Assert.Contains ("Failed to read XML file", Plugin.Log());
            }
        }

        [Fact]
        public void BrowseGivesNamesWithAliasAndConfiguredTags()
        {
            using (Connection connection = Plugin.Connect (Plugin.ExampleConfiguration().XMLSave))
            {
                INode server = connection.GetNode (0);
                INode area1 = server.GetNode (0);
                Assert.Equal (new[] { "Server1", "Line 1", "U1", "Area2" },
                    new[] { server.GetName(), area1.GetName(), area1.GetNode (0).GetName(), server.GetNode (1).GetName() });
                // Tags follow the node's flags. Area1 sets both synthetic flags and has phases,
                // giving BatchID, PhaseID and FilterID. U1 sets both flags yet gives only BatchID.
                // Area2 sets only the filter flag.
                Assert.Equal (new[] { "BatchID", "PhaseID", "FilterID" }, Plugin.Tags (area1).Select (tag => tag.GetName()));
                Assert.Equal (new[] { "BatchID" }, Plugin.Tags (area1.GetNode (0)).Select (tag => tag.GetName()));
                Assert.Equal (new[] { "FilterID" }, Plugin.Tags (server.GetNode (1)).Select (tag => tag.GetName()));
            }
        }

        [Fact]
        public void ReadCurrentDataGivesTheRunningBatchPhaseAndFilterValue()
        {
            using (Connection connection = Plugin.Connect (Plugin.ExampleConfiguration().XMLSave))
            {
                INode area1 = connection.GetNode (0).GetNode (0);
                ITag[] tags = Plugin.Tags (area1).Concat (Plugin.Tags (area1.GetNode (0))).Concat (Plugin.Tags (connection.GetNode (0).GetNode (1))).ToArray();

                // Only B2 and B3 are running, and B3's FILTER C fails A|B. So Area1 gives B2,
                // Phase2 from its open Step2 (since -1.5) and filter value B, and U1 instance 2
                // (since -4.25) also gives B2. Area2's only batch, B5, ended at -2, which gives
                // null.
                Assert.Equal (new object[] { "B2", "Phase2", "B", "B2", null }, connection.ReadCurrentData (tags));
            }

            // B2 and then B3 run, each with U1 (Phase1) started; B2's last step (Step2) stays its phase
            Configuration configuration = Plugin.ExampleConfiguration();
            configuration.Servers[0].Nodes[0].FilterCompareValue = "B|C";
            configuration.Servers[0].Nodes[0].PhaseValues[0].StepConfigs[0] = new StepConfig { Name = "U1", Instance = 2 };
            using (Connection connection = Plugin.Connect (configuration.XMLSave))
            {
                // Index 1 is Area1's PhaseID, by the tag order asserted in the browse test.
                Assert.Equal (new object[] { "Phase2" }, connection.ReadCurrentData (new[] { Plugin.Tags (connection.GetNode (0).GetNode (0))[1] }));
            }
        }

        [Fact]
        public void ReadHistoricalDataGivesEachTimePointsBatchPhaseAndFilterValue()
        {
            using (Connection connection = Plugin.Connect (Plugin.ExampleConfiguration().XMLSave))
            {
                INode area1 = connection.GetNode (0).GetNode (0);
                ITag[] tags = Plugin.Tags (area1).Concat (Plugin.Tags (area1.GetNode (0))).ToArray();

                // Thirteen points, one per hour from -12 to 0. B0 is long over, -6 falls between
                // B1's end (-6.5) and B4's start (-5.75), and B3 never passes A|B, so B2 alone
                // fills -4 to 0.
                object[][] rows = connection.ReadHistoricalData (tags, DateTime.UtcNow.AddHours (-12), TimeSpan.FromHours (1), 13);

                // Hours -12 .. 0: area BatchID, PhaseID, FilterID, then the sub node's BatchID
                Assert.Equal (new[] { N, N, "B1", "B1", "B1", "B1", N, "B4", "B2", "B2", "B2", "B2", "B2" }, rows.Select (row => row[0]));
                // A phase lasts until the next step or the batch's end. Phase2 holds at -7 after
                // Step2 ends at -7.5 because B1 runs until -6.5. Phase1 holds at -2, between
                // Step1's end (-2.5) and Step2's start (-1.5). B4 has no steps.
                Assert.Equal (new[] { N, N, "Phase1", "Phase1", "Phase2", "Phase2", N, N, "Phase1", "Phase1", "Phase1", "Phase2", "Phase2" }, rows.Select (row => row[1]));
                Assert.Equal (new[] { N, N, "A", "A", "A", "A", N, "B", "B", "B", "B", "B", "B" }, rows.Select (row => row[2]));
                // The sub node counts only U1 instance 2. B1's runs from -9.75 to -7.25, leaving
                // -10 and -7 empty, and B4 holds only instance 1.
                Assert.Equal (new[] { N, N, N, "B1", "B1", N, N, N, "B2", "B2", "B2", "B2", "B2" }, rows.Select (row => row[3]));
            }
        }

        [Theory]
        [InlineData (DialectEnum.Standard, "STATUS")]
        [InlineData (DialectEnum.ExitStatus, "EXIT")]
        public void ActiveBatchesAndBatchTimesOfAreaAndSubNode (DialectEnum dialect, string status)
        {
            // Both theory rows must give the same results. Each example batch carries both a
            // numeric STATUS and a textual EXIT, and Status names the one to read.
            using (Connection connection = Plugin.Connect (Plugin.ExampleConfiguration (dialect, status).XMLSave))
            {
                INode area1 = connection.GetNode (0).GetNode (0);
                INode unit = area1.GetNode (0);
                DateTime now = DateTime.Now;

                // B0 ends before the window and B3 fails the filter; the unit also loses B4, which
                // has no U1 instance 2.
                Assert.Equal (new[] { "B1", "B4", "B2" }, area1.GetActiveBatches (now.AddHours (-12), now));
                Assert.Equal (new[] { "B1", "B2" }, unit.GetActiveBatches (now.AddHours (-12), now));
                // Expected times use Plugin.Now, the base of the example data, not the later local
                // now. A running batch gets only a start, and the unit's times are those of its U1
                // instance 2 subbatch.
                Assert.Equal (new BatchTimes (Plugin.Now.AddHours (-10.5), Plugin.Now.AddHours (-6.5)), area1.GetBatchTimes ("B1", now));
                Assert.Equal (new BatchTimes (Plugin.Now.AddHours (-4.5)), area1.GetBatchTimes ("B2", now));
                Assert.Equal (new BatchTimes (Plugin.Now.AddHours (-9.75), Plugin.Now.AddHours (-7.25)), unit.GetBatchTimes ("B1", now));
                Assert.Equal (new BatchTimes (Plugin.Now.AddHours (-4.25)), unit.GetBatchTimes ("B2", now));
            }
        }

        [Fact]
        public void ConfigurationIsSavedAndReadBack()
        {
            string path = Path.Combine (Plugin.Folder, "saved.xml");
            Plugin.ExampleConfiguration (DialectEnum.ExitStatus).XMLSave (path);

            Configuration configuration = Configuration.XMLRead (path);

            Assert.Equal (new[] { "Server1", "Missing server" }, configuration.Servers.Select (server => server.IP21ServerName));
            Assert.Equal (DialectEnum.ExitStatus, configuration.Servers[0].Dialect);
            Assert.Equal (new[] { "Area1", "Missing area", "Area2" }, configuration.Servers[0].Nodes.Select (node => node.Name));
            Assert.Equal ("A|B", configuration.Servers[0].Nodes[0].FilterCompareValue);
            // ExampleConfiguration never sets StatusValueRunning, so 1 is the value a new
            // NodeConfig carries, kept through the save and the read.
            Assert.Equal (1, configuration.Servers[0].Nodes[0].StatusValueRunning);
            Assert.Equal ("U1", configuration.Servers[0].Nodes[0].SubNodes[0].Name);
            Assert.Equal ("Step2", configuration.Servers[0].Nodes[0].PhaseValues[1].StepConfigs[0].Name);
            // A missing file reads as null rather than throwing.
            Assert.Null (Configuration.XMLRead (Path.Combine (Plugin.Folder, "missing.xml")));
        }

        [Fact]
        public void LogMovesToBackupWhenOverLogFileSize()
        {
            // A backup left from an earlier run could satisfy the assertion below, so it is
            // removed first.
            File.Delete (Plugin.LogPath + ".bak");
            Configuration configuration = Plugin.ExampleConfiguration();
            configuration.LogFileSize = 0;

            using (Connection connection = Plugin.Connect (configuration.XMLSave))
            {
                // With LogFileSize 0, the log already holding the connection's failures exceeds
                // the limit. This message therefore moves that log to .bak and goes into a fresh
                // log.
                connection.LogMessage ("last message");

                Assert.Contains ("Failed connecting to data source: Missing server", File.ReadAllText (Plugin.LogPath + ".bak"));
                Assert.Contains ("last message", Plugin.Log());
                Assert.DoesNotContain ("Missing server", Plugin.Log());
            }
        }

        [Fact]
        public void StepWithUseEndTimeAsStartTimeAndLastStepUntilItsBatchEnds()
        {
            Configuration configuration = Plugin.ExampleConfiguration();
            configuration.Servers[0].Nodes[0].PhaseValues[1].StepConfigs[0].UseEndTimeAsStartTime = true;

            using (Connection connection = Plugin.Connect (configuration.XMLSave))
            {
                ITag[] phase = { Plugin.Tags (connection.GetNode (0).GetNode (0))[1] };

                // Hours -10 .. -6 hold B1 alone: Step2 counts from its end (-7.5), and is used until B1 ends (-6.5)
                object[][] rows = connection.ReadHistoricalData (phase, DateTime.UtcNow.AddHours (-10), TimeSpan.FromHours (1), 5);
                // At -8, Step2 is running (since -8.5) but counts only from its end, so Phase1
                // from Step1 still holds; by -6, B1 is over.
                Assert.Equal (new[] { "Phase1", "Phase1", "Phase1", "Phase2", N }, rows.Select (row => row[0]));
                // B2's Step2 has no end yet
                Assert.Equal (new object[] { "Phase1" }, connection.ReadCurrentData (phase));
            }
        }

        [Fact]
        public void SubNodeInstanceZeroMatchesAnyInstanceAndFilterTagSelects()
        {
            Configuration configuration = Plugin.ExampleConfiguration();
            NodeConfig area1 = configuration.Servers[0].Nodes[0];
            area1.SubNodes[0].Instance = 0;
            // A second U1 sub node at instance 2 keeps only the subbatches whose PRODUCT is X.
            area1.SubNodes.Add (new NodeConfig { Name = "U1", SubLevel = 1, Instance = 2, FilterTag = "PRODUCT", FilterCompareValue = "X" });

            using (Connection connection = Plugin.Connect (configuration.XMLSave))
            {
                INode area = connection.GetNode (0).GetNode (0);
                DateTime now = DateTime.Now;

                // Instance 0 admits B1 (instances 1 and 2), B4 (instance 1) and B2 (instance 2);
                // B3 still fails the area's A|B filter.
                Assert.Equal (new[] { "B1", "B4", "B2" }, area.GetNode (0).GetActiveBatches (now.AddHours (-12), now));
                // B1's instance 2 has PRODUCT X, while B2's has Y.
                Assert.Equal (new[] { "B1" }, area.GetNode (1).GetActiveBatches (now.AddHours (-12), now));
            }
        }
    }
}
