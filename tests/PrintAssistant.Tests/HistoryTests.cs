/*
 * Checks that each history record is appended after the earlier ones and holds the seven elements
 * in gridItemName order.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using garvilia;
using Xunit;

namespace PrintAssistant.Tests
{
    public class HistoryTests
    {
        /// <summary>
        /// Seven values in gridItemName order; only the document name and the result vary between
        /// records.
        /// </summary>
        private static ArrayList record(string docName, string result)
        {
            return new ArrayList { "2026-12-1 10:00:05", "2026-12-1 9:58:00", "garvilia", docName, "2", "12.5KB", result };
        }

        [Fact]
        public void RecordsAreAppendedOldestFirst()
        {
            string filename = Global.configFileSavedPath + Global.configFileName;
            // Removing the file first makes the first call create a fresh history, so exactly two
            // records are expected.
            File.Delete(filename);

            new xmlOperate().addDataToXmlFile(record("7_first.png", "OK"));
            new xmlOperate().addDataToXmlFile(record("8_second.png", "Delete"));

            XmlDocument file = new XmlDocument();
            file.Load(filename);
            XmlNodeList jobs = file.DocumentElement.SelectNodes("printerJob");
            Assert.Equal(2, jobs.Count);
            foreach (XmlNode job in jobs)
            {
                // The child names must match gridItemName exactly and in the same order.
                Assert.Equal(Global.gridItemName, job.ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray());
            }
            Assert.Equal("7_first.png", jobs[0]["DocName"].InnerText);
            Assert.Equal("OK", jobs[0]["Result"].InnerText);
            Assert.Equal("8_second.png", jobs[1]["DocName"].InnerText);
            Assert.Equal("Delete", jobs[1]["Result"].InnerText);
        }
    }
}
