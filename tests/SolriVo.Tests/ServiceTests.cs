/*
 * Integration tests for the WCF host. One runs the host executable under mono-service, calls it
 * over net.tcp, stops it and checks its log. The other checks that a port clash is logged and
 * rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;

using SolriVo.Core.Services;
using SolriVo.Core.Services.EspritApiFactory;
using SolriVo.Core.Services.LoggingService;
using SolriVo.Core.Services.WcfHostService;
using SolriVo.Host.Services.LoggingService.Logger;
using Xunit;

namespace SolriVo.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void ServiceAnswersOnPort9001UntilStopped()
        {
            string workDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string lockFile = Path.Combine(workDir, "lock");
            Directory.CreateDirectory(workDir);
            // WaitForExit only waits for the mono-service launcher; the service keeps running in
            // the background, so readiness and shutdown are polled.
            Process.Start("mono-service", $"-l:{lockFile} -d:{workDir} {Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolriVo.Host.exe")}").WaitForExit();
            try
            {
                Assert.True(WaitFor(() => PortOpen(9001)));
                var factory = new ChannelFactory<IEspritApiFactory>(new NetTcpBinding(), "net.tcp://localhost:9001/EspritApiFactory");
                factory.CreateChannel().SetApiVersion(EspritApiVersion.VersionLegacy);
                factory.Close();
            }
            finally
            {
                // The lock file holds the service's process id; the finally block stops the
                // service even when an assertion failed.
                if (WaitFor(() => File.Exists(lockFile)))
                    Process.Start("kill", File.ReadAllText(lockFile)).WaitForExit();
            }

            // Single fails the test unless exactly one log file is in the working directory.
            string logFile = Directory.GetFiles(workDir, "*.log").Single();
            Assert.True(WaitFor(() => Log(logFile).Contains("stopped")));
            Assert.False(PortOpen(9001));
            string log = Log(logFile);
            // Splitting yields one more piece than there are occurrences, so two occurrences give
            // three pieces and the expression equals 2.
            Assert.Equal(2, log.Split(new[] { "ESPRIT API version set to VersionLegacy" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("WCF host listening on net.tcp://localhost:9001/EspritApiFactory", log);
        }

        [Fact]
        public void WcfHostLogsAndThrowsWhenItsPortIsInUse()
        {
            // Port 0 lets the system pick a free port, which the listener then holds so the host's
            // open must fail.
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            string logFile = Path.GetTempFileName();
            var logger = new Logger(logFile);
            SolriVos.GetService<ILoggingService>().SetLoggingProvider(logger);
            var host = new WcfHostService { Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            host.Initialize();

            Assert.ThrowsAny<Exception>(() => host.Start());
            logger.Dispose();
            listener.Stop();
            Assert.Contains("Error\tAll\tSolriVo\tWCF host could not open", File.ReadAllText(logFile));
        }

        private static string Log(string logFile)
        {
            // FileShare.ReadWrite allows reading while the service may still have the log open for
            // writing.
            using (var reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        private static bool PortOpen(int port)
        {
            try
            {
                using (new TcpClient("localhost", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Polls at most 100 times, 200 ms apart (about 20 seconds), then returns one final
            // check.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(200);
            return condition();
        }
    }
}
