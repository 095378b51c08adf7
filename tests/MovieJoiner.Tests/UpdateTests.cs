/*
 * Tests the ad update check end to end. A Python stub server is started on a free loopback port
 * and set as the default web proxy, so the request made by Advertising reaches it. The test then
 * checks the registry values and the static ad list that the check leaves behind.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Aldato;
using Microsoft.Win32;
using Xunit;

namespace MovieJoiner.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void UpdateCheckStoresTheServedAdsAndTheTime()
        {
            string stubs = Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            // Binding to port 0 lets the OS pick a free port; the listener is stopped so the stub
            // can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + stubs + "/update-server.py\" " + port + " 4.01 \"" + stubs + "/ads.txt\"") { UseShellExecute = false, RedirectStandardOutput = true };
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            using (Process server = Process.Start(info))
            try
            {
                // Blocks until the stub writes its first line of output, before any request is
                // made.
                server.StandardOutput.ReadLine();
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
                // Resetting the stored time to 0 means the later range check passes only if the
                // update check writes a new time.
                Registry.SetValue(TestEnv.PrivaRen, "time19", 0, RegistryValueKind.DWord);
                Advertising.m_bHttpError = false;
                Advertising.m_AdText = new string[0];
                new Advertising(19, "4.01").CheckForUpdateAction();

                Assert.Equal(File.ReadAllText(stubs + "/ads.txt"), Registry.GetValue(TestEnv.PrivaRen, "ad", ""));
                // Allows up to 60 seconds between the update check's write and this read.
                Assert.InRange((int)Registry.GetValue(TestEnv.PrivaRen, "time19", 0), Module1.time(0) - 60, Module1.time(0));
                Assert.Contains("3gp Converter - now with more phone profiles", Advertising.m_AdText);
                Assert.DoesNotContain("Movie Joiner - joins several video files into large one", Advertising.m_AdText);
            }
            finally
            {
                // Restores the process-wide proxy so later tests are not routed to the stub.
                WebRequest.DefaultWebProxy = proxy;
                server.Kill();
            }
        }
    }
}
