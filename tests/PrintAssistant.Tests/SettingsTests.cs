/*
 * Checks that settings written through XmlTool read back from memory and are already saved in the
 * per-user file, including attribute values and the empty result for anything never written.
 */
using System.Xml;
using garvilia;
using Xunit;

// The tests share the program's per-user folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrintAssistant.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreKeptInTheUserFile()
        {
            XmlTool printInfo = XmlTool.GetInstance();
            printInfo.ModifyXmlInformation("language", "chinese");
            printInfo.ModifyXmlInformation("mailName", "alice");
            printInfo.ModifyXmlInformation("mailName", "imapAddress", "imap.example.test");

            Assert.Equal("chinese", printInfo.GetXmlInformation("language"));
            Assert.Equal("alice", printInfo.GetXmlInformation("mailName"));
            Assert.Equal("imap.example.test", printInfo.GetXmlInformation("mailName", "imapAddress"));
            // An attribute that was never set and an element that was never written both come back
            // as an empty string.
            Assert.Equal("", printInfo.GetXmlInformation("mailName", "port"));
            Assert.Equal("", printInfo.GetXmlInformation("neverWritten"));
            // the shipped defaults start with printing on
            Assert.Equal("on", printInfo.GetXmlInformation("printOption"));

            // Loading the file separately shows that each change was saved at once and not kept
            // only in memory.
            XmlDocument file = new XmlDocument();
            file.Load(Global.configFileSavedPath + "PrintInfo.xml");
            Assert.Equal("chinese", file.DocumentElement["language"].InnerText);
            Assert.Equal("alice", file.DocumentElement["mailName"].InnerText);
            Assert.Equal("imap.example.test", file.DocumentElement["mailName"].GetAttribute("imapAddress"));
        }
    }
}
