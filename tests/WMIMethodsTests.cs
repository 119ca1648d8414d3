using System;
using System.IO;
using System.Management;
using NUnit.Framework;

namespace VistaBatterySaver.Tests
{
    /// <summary>
    /// WMIMethods over the WMI stand-in, each test on its own copy of stubs/wmi.txt.
    /// </summary>
    [TestFixture]
    public class WMIMethodsTests
    {
        private string file;
        private string copy;

        [SetUp]
        public void CopyTheInstances()
        {
            this.file = Environment.GetEnvironmentVariable("STUB_WMI_FILE");
            this.copy = Path.GetTempFileName();
            File.Copy(this.file, this.copy, true);
            Environment.SetEnvironmentVariable("STUB_WMI_FILE", this.copy);
        }

        [TearDown]
        public void PutBackTheInstances()
        {
            Environment.SetEnvironmentVariable("STUB_WMI_FILE", this.file);
            File.Delete(this.copy);
        }

        [Test]
        public void GetNetworkAdaptersEnablesOnlyThePhysicalAdapters()
        {
            Assert.IsNull(WMIMethods.GetNetworkAdapters());

            ManagementObjectCollection loc_adapters = new ManagementObjectSearcher("SELECT * from Win32_NetworkAdapter").Get();
            Assert.AreEqual(2, loc_adapters.Count);
            foreach (ManagementObject loc_adapter in loc_adapters)
                Assert.AreEqual(loc_adapter["PhysicalAdapter"], loc_adapter["NetEnabled"], (string)loc_adapter["Name"]);
        }

        [Test]
        public void BrightnessControlNeedsTheMonitorsLevelsAndMethods()
        {
            Assert.IsTrue(WMIMethods.IsBrightnessControlSupported);

            string loc_text = File.ReadAllText(this.copy);
            File.WriteAllText(this.copy, loc_text.Substring(0, loc_text.IndexOf("[root\\WMI WmiMonitorBrightnessMethods]")));
            Assert.IsFalse(WMIMethods.IsBrightnessControlSupported);

            File.WriteAllText(this.copy, string.Empty);
            Assert.IsFalse(WMIMethods.IsBrightnessControlSupported);
        }
    }
}
