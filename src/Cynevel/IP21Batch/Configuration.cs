/*
 * Holds the settings that XmlSerializer reads from and writes to an XML file: a log size limit and
 * a tree of servers, nodes, sub-nodes, phases and steps. XMLRead loads a file and returns null
 * when the file is missing or cannot be deserialized. XMLSave writes the current instance as it
 * is. XMLSaveDefault first fills the instance with a two-server sample tree and then writes it the
 * same way. The config types use public fields and parameterless constructors, which XmlSerializer
 * needs to rebuild the tree.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Cynevel.IP21Batch
{
    public class Configuration
    {
        /// <summary>
        /// Size limit in megabytes. Connection.LogMessage multiplies it by 1024 * 1024, so the
        /// default 10 rotates the log once it passes 10485760 bytes.
        /// </summary>
        public int LogFileSize = 10;

        public List<ServerConfig> Servers = new List<ServerConfig>();

        /// <summary>
        /// Sets LogFileSize to 20 and appends two sample servers, each with one area, one sub-node,
        /// two phases and two steps per phase. The indexed assignments assume the lists were empty
        /// beforehand.
        /// </summary>
        public void XMLSaveDefault (string filepath)
        {
            this.LogFileSize = 20;

            this.Servers.Add (new ServerConfig());
            this.Servers[0].IP21ServerName = "Example server name 1";
            this.Servers[0].Nodes.Add (new NodeConfig());
            this.Servers[0].Nodes[0].Name = "example area name 1";
            this.Servers[0].Nodes[0].SubNodes.Add (new NodeConfig());
            this.Servers[0].Nodes[0].SubNodes[0].Name = "example sub node name 1";
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues.Add (new PhaseValueConfig());
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues.Add (new PhaseValueConfig());
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[0].Name = "Phase1";
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs.Add (new StepConfig());
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs[0].Name = "Step1";
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs.Add (new StepConfig());
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs[1].Name = "Step2";
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[1].Name = "Phase2";
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs.Add (new StepConfig());
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs[0].Name = "Step21";
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs.Add (new StepConfig());
            this.Servers[0].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs[1].Name = "Step22";

            this.Servers.Add (new ServerConfig());
            this.Servers[1].IP21ServerName = "Example server name2";
            this.Servers[1].Nodes.Add (new NodeConfig());
            this.Servers[1].Nodes[0].Name = "example area name 2";
            this.Servers[1].Nodes[0].SubNodes.Add (new NodeConfig());
            this.Servers[1].Nodes[0].SubNodes[0].Name = "example sub node name 2";
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues.Add (new PhaseValueConfig());
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues.Add (new PhaseValueConfig());
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[0].Name = "Phase1";
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs.Add (new StepConfig());
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs[0].Name = "Step1";
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs.Add (new StepConfig());
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[0].StepConfigs[1].Name = "Step2";
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[1].Name = "Phase2";
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs.Add (new StepConfig());
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs[0].Name = "Step21";
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs.Add (new StepConfig());
            this.Servers[1].Nodes[0].SubNodes[0].PhaseValues[1].StepConfigs[1].Name = "Step22";

            // Serializes the whole instance, including the sample tree just built, so the file
            // shows every config element a user can edit.
            XmlSerializer serializer = new XmlSerializer (typeof (Configuration));

            // FileMode.Create truncates an existing file, so the default overwrites whatever is at
            // filepath.
            using (FileStream stream = new FileStream (filepath, System.IO.FileMode.Create))
            {
                // new UTF8Encoding() emits no byte-order mark, so the file is plain UTF-8 without
                // a BOM.
                using (TextWriter writer = new StreamWriter (stream, new UTF8Encoding()))
                {
                    serializer.Serialize (writer, this);
                }
            }
        }

        /// <summary>
        /// Same write path as XMLSaveDefault without touching the data: truncates the file and
        /// writes this instance as UTF-8 XML.
        /// </summary>
        public void XMLSave (string filepath)
        {
            XmlSerializer serializer = new XmlSerializer (typeof (Configuration));

            using (FileStream stream = new FileStream (filepath, System.IO.FileMode.Create))
            {
                using (TextWriter writer = new StreamWriter (stream, new UTF8Encoding()))
                {
                    serializer.Serialize (writer, this);
                }
            }
        }

        /// <summary>
        /// Read File and verify texts.
        /// </summary>
        /// <param name="filepath">XML-file</param>
        public static Configuration XMLRead (string filepath)
        {
            //Is file available?
            FileInfo fileInfo = new FileInfo (filepath);
            // A missing file returns null without touching the serializer. Connection checks again
            // for the file to tell this case from a parse failure.
            if (fileInfo.Exists)
            {
                XmlSerializer serializer = new XmlSerializer (typeof (Configuration));
                using (FileStream stream = new FileStream (filepath, System.IO.FileMode.Open, FileAccess.Read))
                {
                    using (XmlReader reader = XmlReader.Create (stream))
                    {
                        // Only Deserialize is guarded. An error while opening the stream, such as
                        // a locked file, propagates to the caller instead of becoming null.
                        try
                        {
                            return (Configuration)serializer.Deserialize (reader);
                        }
                        catch (Exception)
                        {
                            // Any deserialization error, such as malformed XML or a wrong element
                            // type, is reduced to null and the exception detail is dropped.
                            return null;
                        }
                    }
                }
            }
            else
            {
                return null;
            }
        }

    }
}
