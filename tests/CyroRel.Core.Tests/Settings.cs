using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyroRel.Core.Tests
{
    /// <summary>
    /// Reads and, for the length of a using block, changes a value of the configuration
    /// component's settings file beside the test assembly.
    /// </summary>
    internal static class Settings
    {
        private static string SettingsFile
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(AXEMCFGLib.EMConfigClass).Assembly.CodeBase).LocalPath), "AxEmCfg.xml"); }
        }

        public static string Get(string strName)
        {
            return XDocument.Load(SettingsFile).Descendants(strName).First().Value;
        }

        public static IDisposable Set(string strName, string strValue)
        {
            Restorer objRestorer = new Restorer { m_strText = File.ReadAllText(SettingsFile) };
            XDocument xDoc = XDocument.Load(SettingsFile);
            xDoc.Descendants(strName).First().Value = strValue;
            xDoc.Save(SettingsFile);
            return objRestorer;
        }

        private class Restorer : IDisposable
        {
            public string m_strText;
            public void Dispose() { File.WriteAllText(SettingsFile, m_strText); }
        }
    }

    /// <summary>
    /// Starts the library as a caller does, before each test.
    /// </summary>
    public abstract class StartedTest
    {
        protected StartedTest()
        {
            Assert.Equal(0, Logger.Initialize());
            Assert.Equal(0, NMAPI.InitializeClass());
        }
    }
}
