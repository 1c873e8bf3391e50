/*
 * Static registry holding one instance of each core service; InitializeServices must run before
 * the WCF host starts.
 */
using System.Linq;

namespace SolriVo.Core.Services
{
    public static class SolriVos
    {
        private static readonly WcfHostService.WcfHostService WcfHostService = new WcfHostService.WcfHostService();

        private static readonly object[] Services =
        {
            new LoggingService.LoggingService(),
            new EspritApiFactory.EspritApiFactory(),
            WcfHostService
        };

        /// <summary>
        /// Throws unless exactly one registered service is assignable to T.
        /// </summary>
        public static T GetService<T>() => Services.OfType<T>().Single();

        public static void InitializeServices() => WcfHostService.Initialize();
    }
}
