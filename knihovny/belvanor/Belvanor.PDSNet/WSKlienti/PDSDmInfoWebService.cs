/*
 * Clients for delivery info and the received and sent message lists. All three read this family's
 * static addresses at construction, so one pair of values serves all three operations.
 */
using Belvanor.PDSNet.Common;

namespace Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti
{
    /// <summary>
    /// Informace o datových zprávách (/DS/dx).
    /// </summary>
    public abstract class dmInfoWebServiceKlient : WebSluzbaKlient
    {
        /// <summary>
        /// Copied into each new client, so later changes reach only clients created afterwards.
        /// </summary>
        public static string WebServiceUrlPripojeniHeslo;
        public static string WebServiceUrlPripojeniCertifikat;

        protected dmInfoWebServiceKlient(string operace) : base(operace, WebServiceUrlPripojeniHeslo, WebServiceUrlPripojeniCertifikat)
        {
        }
    }

    public class dmGetDeliveryInfoKlient : dmInfoWebServiceKlient
    {
        public dmGetDeliveryInfoKlient() : base("GetDeliveryInfo")
        {
        }
    }

    public class dmGetListOfReceivedMessagesKlient : dmInfoWebServiceKlient
    {
        public dmGetListOfReceivedMessagesKlient() : base("GetListOfReceivedMessages")
        {
        }
    }

    public class dmGetListOfSentMessagesKlient : dmInfoWebServiceKlient
    {
        public dmGetListOfSentMessagesKlient() : base("GetListOfSentMessages")
        {
        }
    }
}
