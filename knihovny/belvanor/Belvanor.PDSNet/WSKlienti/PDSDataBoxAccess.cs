/*
 * Clients for the two operations that return the owner and the user of the signed-in data box.
 * Both take their addresses from this family's static fields.
 */
using Belvanor.PDSNet.Common;

namespace Belvanor.PDSNet.PDSDataBoxAccess.WSKlienti
{
    /// <summary>
    /// Informace o přihlášené schránce a uživateli (/DS/DsManage).
    /// </summary>
    public abstract class DataBoxAccessWebServiceKlient : WebSluzbaKlient
    {
        /// <summary>
        /// Shared by every client of this family, and copied into each instance when it is
        /// constructed.
        /// </summary>
        public static string WebServiceUrlPripojeniHeslo;
        public static string WebServiceUrlPripojeniCertifikat;

        protected DataBoxAccessWebServiceKlient(string operace) : base(operace, WebServiceUrlPripojeniHeslo, WebServiceUrlPripojeniCertifikat)
        {
        }
    }

    public class dbGetOwnerInfoFromLoginKlient : DataBoxAccessWebServiceKlient
    {
        public dbGetOwnerInfoFromLoginKlient() : base("GetOwnerInfoFromLogin")
        {
        }
    }

    public class dbGetUserInfoFromLoginKlient : DataBoxAccessWebServiceKlient
    {
        public dbGetUserInfoFromLoginKlient() : base("GetUserInfoFromLogin")
        {
        }
    }
}
