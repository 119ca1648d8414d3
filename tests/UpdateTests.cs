using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using NUnit.Framework;

namespace VistaBatterySaver.Tests
{
    /// <summary>
    /// The update check, asked of the release page's stand-in through http_proxy.
    /// </summary>
    [TestFixture]
    public class UpdateTests
    {
        private Process page;

        private void StartReleasePage(string arguments)
        {
            int loc_port = new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port;
            string loc_script = Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../stubs/releasepage.py");
            this.page = Process.Start("python3", loc_script + " " + loc_port + " " + arguments);
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", loc_port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        [TearDown]
        public void StopReleasePage()
        {
            this.page.Kill();
            this.page.WaitForExit();
        }

        [Test]
        public void AnotherBuildOnThePageIsAnUpdate()
        {
            this.StartReleasePage("1234");
            Assert.IsTrue(Helper.HasNewUpdates(1000));
        }

        [Test]
        public void TheCallersOwnBuildIsNoUpdate()
        {
            this.StartReleasePage("1234");
            Assert.IsFalse(Helper.HasNewUpdates(1234));
        }

        [Test]
        public void APageSlowerThanThreeSecondsTimesOut()
        {
            this.StartReleasePage("1234 --late 5");
            Assert.Throws<TimeoutException>(() => Helper.HasNewUpdates(1000));
        }
    }
}
