/*
 * Hosts the WCF service as a Windows service. The constructor wires a file logger into the logging
 * service, selects the legacy API version and sets port 9001 before it calls InitializeServices,
 * and the start and stop callbacks then start and stop the WCF host. Each service property fetches
 * its instance again from the SolriVos registry on every access.
 */
using System.ComponentModel;
using System.ServiceProcess;

using SolriVo.Core.Services;
using SolriVo.Core.Services.EspritApiFactory;
using SolriVo.Core.Services.LoggingService;
using SolriVo.Core.Services.WcfHostService;
using SolriVo.Host.Services.LoggingService.Logger;

namespace SolriVo.Host
{
    public class SolriVo : ServiceBase
    {
        private static string logPath = @"C:\ProgramData\Contoso Scientific\Garvodor Services\SolriVo.Host x86 log.log";

        private IContainer components;

        private IWcfHostService WcfHostService => SolriVos.GetService<IWcfHostService>();
        private IEspritApiFactory EspritApiFactory => SolriVos.GetService<IEspritApiFactory>();
        private ILoggingService LoggingService => SolriVos.GetService<ILoggingService>();

        public SolriVo()
        {
            InitializeComponent();

            LoggingService.SetLoggingProvider(new Logger(logPath));
            EspritApiFactory.SetApiVersion(EspritApiVersion.VersionLegacy);
            WcfHostService.Port = 9001;

            // Called only after the logging provider, API version and port have been set above.
            SolriVos.InitializeServices();
        }

        protected override void OnStart(string[] args)
        {
            WcfHostService.Start();
        }

        protected override void OnStop()
        {
            WcfHostService.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ServiceName = "SolriVo.Host";
        }
    }

    static class Program
    {
        static void Main()
        {
            ServiceBase[] servicesToRun = new ServiceBase[]
            {
                new SolriVo()
            };
            // Blocks, handing the process to the service control manager, until the service stops.
            ServiceBase.Run(servicesToRun);
        }
    }
}
