/*
 * Clients for creating and downloading messages. Both read this family's static addresses at
 * construction, so one pair of values covers both operations.
 */
using Belvanor.PDSNet.Common;

namespace Belvanor.PDSNet.PDSDmOperationsWebService.WSKlienti
{
    /// <summary>
    /// Operace s datovými zprávami (/DS/dz).
    /// </summary>
    public abstract class dmOperationsWebServiceKlient : WebSluzbaKlient
    {
        /// <summary>
        /// Copied into each new client, so later changes reach only clients created afterwards.
        /// </summary>
        public static string WebServiceUrlPripojeniHeslo;
        public static string WebServiceUrlPripojeniCertifikat;

        protected dmOperationsWebServiceKlient(string operace) : base(operace, WebServiceUrlPripojeniHeslo, WebServiceUrlPripojeniCertifikat)
        {
        }
    }

    public class dmCreateMessageKlient : dmOperationsWebServiceKlient
    {
        public dmCreateMessageKlient() : base("CreateMessage")
        {
        }
    }

    public class dmMessageDownloadKlient : dmOperationsWebServiceKlient
    {
        public dmMessageDownloadKlient() : base("MessageDownload")
        {
        }
    }
}
