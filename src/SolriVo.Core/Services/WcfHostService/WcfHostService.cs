/*
 * Hosts the registry's EspritApiFactory object at a net.tcp endpoint on the configured port.
 * Initialize builds the host and must run after Port is set and before Start or Stop, which
 * otherwise hit a null Host. Start and Stop log through the registry's logging service.
 */
using System;
using System.ServiceModel;

using SolriVo.Core.Services.EspritApiFactory;
using SolriVo.Core.Services.LoggingService;

namespace SolriVo.Core.Services.WcfHostService
{
    public interface IWcfHostService
    {
        int Port { get; set; }

        void Start();

        void Stop();
    }

    public class WcfHostService : IWcfHostService
    {
        private ServiceHost Host { get; set; }

        private IEspritApiFactory EspritApiFactory => SolriVos.GetService<IEspritApiFactory>();
        private ILoggingService LoggingService => SolriVos.GetService<ILoggingService>();

        /// <summary>
        /// Computed on each read, so log messages show the current Port.
        /// </summary>
        private string Address => $"net.tcp://localhost:{Port}/EspritApiFactory";

        public int Port { get; set; }

        public void Initialize()
        {
            Host = new ServiceHost(EspritApiFactory);
            Host.AddServiceEndpoint(typeof(IEspritApiFactory), new NetTcpBinding(), Address);
        }

        public void Start()
        {
            try
            {
                Host.Open();
            }
            catch (Exception exception)
            {
                LoggingService.LogError($"WCF host could not open {Address}", exception);
                // Rethrows after logging so the caller still sees the failure.
                throw;
            }

            LoggingService.LogInfo($"WCF host listening on {Address}");
        }

        public void Stop()
        {
            Host.Close();
            LoggingService.LogInfo($"WCF host on {Address} stopped");
        }
    }
}
