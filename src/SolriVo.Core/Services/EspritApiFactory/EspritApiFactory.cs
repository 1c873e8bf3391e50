/*
 * WCF contract and service that records the requested ESPRIT API version and logs each change
 * through the registry's logging service.
 */
using System.ServiceModel;

using SolriVo.Core.Services.LoggingService;

namespace SolriVo.Core.Services.EspritApiFactory
{
    public enum EspritApiVersion
    {
        VersionLegacy
    }

    [ServiceContract]
    public interface IEspritApiFactory
    {
        [OperationContract]
        void SetApiVersion(EspritApiVersion version);
    }

    /// <summary>
    /// A ServiceHost built from an existing object, as WcfHostService does, requires
    /// single-instance mode, so this one object serves every call.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EspritApiFactory : IEspritApiFactory
    {
        private ILoggingService LoggingService => SolriVos.GetService<ILoggingService>();

        private EspritApiVersion ApiVersion { get; set; }

        public void SetApiVersion(EspritApiVersion version)
        {
            ApiVersion = version;
            LoggingService.LogInfo($"ESPRIT API version set to {ApiVersion}");
        }
    }
}
