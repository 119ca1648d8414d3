using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace VistaBatterySaver.Tests
{
    [TestFixture]
    public class RegistryTests
    {
        private const string RunKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
        private const string RunPath = "HKEY_CURRENT_USER\\" + RunKey;
        private const string FusionKey = "SOFTWARE\\Microsoft\\Fusion";
        private const string FusionPath = "HKEY_LOCAL_MACHINE\\" + FusionKey;

        private static void DeleteRunValue(string name)
        {
            RegistryKey loc_key = Registry.CurrentUser.CreateSubKey(RunKey);
            loc_key.DeleteValue(name, false);
            loc_key.Close();
        }

        [Test]
        public void RunInStartupWritesAndRemovesTheProgramsValue()
        {
            object loc_saved = Registry.GetValue(RunPath, "VistaBatterySaver", null);
            try
            {
                Helper.RunInStartup = true;
                Assert.AreEqual(Application.ExecutablePath, Registry.GetValue(RunPath, "VistaBatterySaver", null));
                Helper.RunInStartup = false;
                Assert.IsNull(Registry.GetValue(RunPath, "VistaBatterySaver", null));
            }
            finally
            {
                if (loc_saved != null)
                    Registry.SetValue(RunPath, "VistaBatterySaver", loc_saved);
            }
        }

        [Test]
        public void IsSidebarInStartupFollowsTheSidebarValue()
        {
            object loc_saved = Registry.GetValue(RunPath, "Sidebar", null);
            try
            {
                Registry.SetValue(RunPath, "Sidebar", "sidebar.exe /autoRun");
                Assert.IsTrue(Helper.IsSidebarInStartup);
                DeleteRunValue("Sidebar");
                Assert.IsFalse(Helper.IsSidebarInStartup);
            }
            finally
            {
                if (loc_saved != null)
                    Registry.SetValue(RunPath, "Sidebar", loc_saved);
            }
        }

        [Test]
        public void IsFusionEnabledOnlyWithEnableLogOne()
        {
            object loc_saved = Registry.GetValue(FusionPath, "EnableLog", null);
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(FusionKey, false);
                Assert.IsFalse(Helper.IsFusionEnabled);
                Registry.SetValue(FusionPath, "EnableLog", 1);
                Assert.IsTrue(Helper.IsFusionEnabled);
                Registry.SetValue(FusionPath, "EnableLog", 0);
                Assert.IsFalse(Helper.IsFusionEnabled);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(FusionKey, false);
                if (loc_saved != null)
                    Registry.SetValue(FusionPath, "EnableLog", loc_saved);
            }
        }
    }
}
