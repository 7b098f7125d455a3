/*
 * Client for the FindDataBox operation, whose addresses come from this family's static fields when
 * an instance is constructed.
 */
using Belvanor.PDSNet.Common;

namespace Belvanor.PDSNet.PDSDataBoxSearch.WSKlienti
{
    /// <summary>
    /// Vyhledávání datových schránek (/DS/df).
    /// </summary>
    public abstract class DataBoxSearchWebServiceKlient : WebSluzbaKlient
    {
        /// <summary>
        /// Set these before a client is created, since its constructor copies them.
        /// </summary>
        public static string WebServiceUrlPripojeniHeslo;
        public static string WebServiceUrlPripojeniCertifikat;

        protected DataBoxSearchWebServiceKlient(string operace) : base(operace, WebServiceUrlPripojeniHeslo, WebServiceUrlPripojeniCertifikat)
        {
        }
    }

    public class dbFindDataBoxKlient : DataBoxSearchWebServiceKlient
    {
        public dbFindDataBoxKlient() : base("FindDataBox")
        {
        }
    }
}
