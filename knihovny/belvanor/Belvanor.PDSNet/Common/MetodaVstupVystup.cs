/*
 * Calls one ISDS SOAP operation, typed by a client class that supplies the operation name and two
 * addresses, an input type and an output type. Zpracuj builds a client, chooses certificate or
 * password login from WebServiceKlient, and writes the input into a SOAP envelope. It then expects
 * an element named after the operation plus "Response" inside Body and deserializes it. Failures
 * come back through an out parameter or are rethrown by the one-argument overload.
 * MetodaVstupDbOwnerVystup wraps a data box ID into a search input and calls the same path.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Belvanor.PDSNet.ISDSWS;

namespace Belvanor.PDSNet.Common
{
    /// <summary>
    /// Volání operace ISDS: vstup se odešle jako zpráva SOAP, odpověď se vrátí jako výstup.
    /// </summary>
    public static class MetodaVstupVystup<TKlient, TVstup, TVystup>
        where TKlient : WebSluzbaKlient, new()
        where TVstup : class
        where TVystup : class
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string IsdsNs = "http://isds.czechpoint.cz/v20";

        // XmlSerializer s vlastním kořenem se při každém vytvoření generuje znovu: jeden pro vstup a jeden pro výstup.
        private static readonly string operace = new TKlient().Operace;
        /// <summary>
        /// Static fields initialize in text order, so operace is read from a throwaway client
        /// before these use it. For FindDataBox the roots are FindDataBox and FindDataBoxResponse.
        /// </summary>
        private static readonly XmlSerializer serializerVstupu = Serializer(typeof(TVstup), operace);
        private static readonly XmlSerializer serializerVystupu = Serializer(typeof(TVystup), operace + "Response");

        /// <summary>
        /// Zpracuje dotaz, chyba volání vyvolá výjimku.
        /// </summary>
        public static TVystup Zpracuj(TVstup vstup)
        {
            Exception chyba;
            TVystup vystup = Zpracuj(vstup, out chyba);
            if (chyba != null) throw chyba;
            return vystup;
        }

        /// <summary>
        /// Zpracuje dotaz, chyba volání se vrátí v <paramref name="chyba"/> a výsledek je null.
        /// </summary>
        public static TVystup Zpracuj(TVstup vstup, out Exception chyba)
        {
            chyba = null;
            try
            {
                // Each call builds a new client, which reads its family's static address fields in
                // its constructor, so addresses set between calls take effect.
                TKlient klient = new TKlient();
                // A non-empty certificate path selects the certificate address and a client
                // certificate. Otherwise Basic authentication is sent: login a and password b
                // become "a:b", encoded as YTpi.
                bool certifikat = !string.IsNullOrEmpty(WebServiceKlient.CestaKSouboruCertifikatu);
                string url = certifikat ? klient.UrlCertifikat : klient.UrlHeslo;
                if (string.IsNullOrEmpty(url))
                    throw new InvalidOperationException("Není zadána adresa webové služby ISDS pro operaci " + klient.Operace + ".");

                HttpWebRequest dotaz = (HttpWebRequest) WebRequest.Create(url);
                dotaz.Method = "POST";
                dotaz.ContentType = "text/xml; charset=utf-8";
                dotaz.Headers.Add("SOAPAction", "\"\"");
                if (certifikat)
                    dotaz.ClientCertificates.Add(new X509Certificate2(WebServiceKlient.CestaKSouboruCertifikatu));
                else
                    dotaz.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(
                        Encoding.UTF8.GetBytes(WebServiceKlient.Login + ":" + WebServiceKlient.Heslo));

                // Writer and stream are disposed before GetResponse, so the whole envelope is
                // flushed and sent first. UTF8Encoding(false) omits a byte order mark.
                using (Stream proud = dotaz.GetRequestStream())
                using (XmlWriter w = XmlWriter.Create(proud, new XmlWriterSettings() { Encoding = new UTF8Encoding(false) }))
                {
                    w.WriteStartElement("soap", "Envelope", SoapNs);
                    w.WriteStartElement("soap", "Body", SoapNs);
                    serializerVstupu.Serialize(w, vstup);
                    w.WriteEndElement();
                    w.WriteEndElement();
                }

                using (WebResponse odpoved = dotaz.GetResponse())
                using (XmlReader r = XmlReader.Create(odpoved.GetResponseStream()))
                {
                    r.MoveToContent();
                    r.ReadStartElement("Envelope", SoapNs);
                    r.MoveToContent();
                    // An optional Header is skipped. Any other element before Body makes
                    // ReadStartElement throw.
                    if (r.LocalName == "Header") { r.Skip(); r.MoveToContent(); }
                    r.ReadStartElement("Body", SoapNs);
                    r.MoveToContent();
                    // Only the local name is compared here. A SOAP Fault ends up in the exception
                    // message as raw XML, and the serializer then also requires the ISDS
                    // namespace.
                    if (r.LocalName != klient.Operace + "Response")
                        throw new InvalidOperationException("Neočekávaná odpověď ISDS: " + r.ReadOuterXml());
                    return (TVystup) serializerVystupu.Deserialize(r);
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the two thrown above and network errors, is handed
                // back through chyba together with a null result.
                chyba = ex;
                return null;
            }
        }

        private static XmlSerializer Serializer(Type typ, string prvek)
        {
            // No overrides and no extra types. The last argument also places the members' child
            // elements in the ISDS namespace.
            return new XmlSerializer(typ, null, new Type[0], new XmlRootAttribute(prvek) { Namespace = IsdsNs }, IsdsNs);
        }
    }

    /// <summary>
    /// Vyhledání vlastníka datové schránky podle jejího ID.
    /// </summary>
    public static class MetodaVstupDbOwnerVystup<TKlient, TVstup, TVystup, TStatus>
        where TKlient : WebSluzbaKlient, new()
        where TVstup : tFindDBInput, new()
        where TVystup : class
    {
        public static TVystup Zpracuj(string dbID, ZpusobZpracovani zpusob, out Exception chyba)
        {
            TVstup vstup = new TVstup();
            // Only dbID is set in the owner record, and its other fields stay unset.
            vstup.dbOwnerInfo = new tDbOwnerInfo() { dbID = dbID };
            return MetodaVstupVystup<TKlient, TVstup, TVystup>.Zpracuj(vstup, out chyba);
        }
    }
}
