/*
 * Checks that both language dictionaries define a non-empty string for every key the windows read.
 * The keys are gathered by scanning the XAML files and their code-behind.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;
using garvilia;
using Xunit;

namespace PrintAssistant.Tests
{
    public class LanguageTests
    {
        private static string sourceFolder([CallerFilePath] string testFile = "")
        {
            // CallerFilePath gives the path this file had when it was compiled; going up two
            // levels and into src reaches the source folder.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(testFile), "..", "..", "src"));
        }

        [Fact]
        public void BothDictionariesHoldEveryKeyTheWindowsRead()
        {
            string src = sourceFolder();
            // Each alternative captures into its own group: DynamicResource markup, dict or
            // dictInfo indexers, and getStringValueFromDict calls. Skip(1) drops the whole match,
            // and First takes the group that succeeded.
            Regex uses = new Regex(@"DynamicResource (\w+)|dict(?:Info)?\[""(\w+)""\]|getStringValueFromDict\(""(\w+)""\)");
            HashSet<string> needed = new HashSet<string>();
            foreach (string file in Directory.GetFiles(Path.Combine(src, "garvilia"), "*.xaml*"))
            {
                foreach (Match m in uses.Matches(File.ReadAllText(file)))
                {
                    needed.Add(m.Groups.Cast<Group>().Skip(1).First(g => g.Success).Value);
                }
            }
            Assert.Contains("noDefaultPrinterHint", needed);
            Assert.Contains("networkStatusOK", needed);
            Assert.Contains("printstatus", needed);

            foreach (string resource in new[] { Global.CN_resource, Global.ENG_resource })
            {
                XmlDocument dictionary = new XmlDocument();
                dictionary.Load(Path.Combine(src, resource));
                // Keys come from the x:Key attribute, and a key defined twice makes ToDictionary
                // throw.
                Dictionary<string, string> strings = dictionary.DocumentElement.ChildNodes.OfType<XmlElement>().ToDictionary(
                    e => e.GetAttribute("Key", "http://schemas.microsoft.com/winfx/2006/xaml"), e => e.InnerText);
                // A missing key throws from the indexer and a blank value fails NotEmpty, so
                // either one fails the test.
                Assert.All(needed, key => Assert.NotEmpty(strings[key].Trim()));
            }
        }
    }
}
