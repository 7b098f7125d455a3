/*
 * Converts between the Adresat address record and the tDbOwnerInfo owner structure in both
 * directions. Numbers become strings one way and are parsed back the other. The two directions do
 * not cover the same fields: dbID and telNumber are copied only from tDbOwnerInfo into Adresat.
 * ZnakOrientacni is split off when reading but never written back.
 */
using Belvanor.PDSNet.ISDSWS;
using Belvanor.Spisovka.DataLibrary.Spisovka;

namespace Belvanor.Podatelna.DsLibrary.Prevod
{

    internal static class VlastnikDsSchranky
    {
        public static tDbOwnerInfo Prevest(Adresat adresat)
        {
            tDbOwnerInfo tpinfo = new tDbOwnerInfo();

            #region Převod adresy

            // The city falls back from Obec to Posta to CastObce, taking the first non-empty one.
            // When all three are empty, adCity is left unset.
            if (!string.IsNullOrEmpty(adresat.Obec)) tpinfo.adCity = adresat.Obec;
            else if (!string.IsNullOrEmpty(adresat.Posta)) tpinfo.adCity = adresat.Posta;
            else if (!string.IsNullOrEmpty(adresat.CastObce)) tpinfo.adCity = adresat.CastObce;

            if (adresat.CisloDomovni.HasValue) tpinfo.adNumberInMunicipality = adresat.CisloDomovni.Value.ToString();
            // Only the number is written; ZnakOrientacni is not appended, although the reverse
            // conversion splits such a letter off.
            if (adresat.CisloOrientacni.HasValue) tpinfo.adNumberInStreet = adresat.CisloOrientacni.Value.ToString();
            
            tpinfo.adState = adresat.Stat;

            tpinfo.adStreet = adresat.Ulice;
            tpinfo.adZipCode = adresat.Psc;

            #endregion

            tpinfo.email = adresat.Email;

            tpinfo.firmName = adresat.Nazev;

            // IC is written as text only when it has a value.
            if (adresat.IC.HasValue) tpinfo.ic = adresat.IC.Value.ToString();

            tpinfo.pnFirstName = adresat.Jmeno;
            tpinfo.pnLastName = adresat.Prijmeni;
            tpinfo.pnLastNameAtBirth = adresat.Nazev3;
            tpinfo.pnMiddleName = adresat.Nazev2;
            
            return tpinfo;
        }

        public static Adresat Prevest(tDbOwnerInfo vlastnik)
        {
            Adresat a = new Adresat();

            a.Obec = vlastnik.adCity;
            
            string t;
            int p;

            // A house number that does not parse as int, for example "12a", is dropped without
            // error.
            if (vlastnik.adNumberInMunicipality != null)
            {
                t = vlastnik.adNumberInMunicipality.Trim();
                if (!string.IsNullOrEmpty(t) && int.TryParse(t, out p))
                    a.CisloDomovni = p;
            }

            if (vlastnik.adNumberInStreet != null)
            {
                t = vlastnik.adNumberInStreet.Trim();
                if (!string.IsNullOrEmpty(t))
                {
                    if (int.TryParse(t, out p))
                    {
                        a.CisloOrientacni = p;
                    }
                    else
                    {
                        // When the whole value is not an int, the last character is split off as
                        // the orientation letter, so "15b" gives CisloOrientacni 15 and
                        // ZnakOrientacni 'b'. If the rest still fails to parse, as with "b" or
                        // "1/2", neither field is set.
                        string z = t.Substring(t.Length - 1, 1);
                        t = t.Substring(0, t.Length - 1);

                        if (int.TryParse(t, out p))
                        {
                            a.CisloOrientacni = p;
                            a.ZnakOrientacni = z[0];
                        }
                    }
                }
            }

            a.Stat = vlastnik.adState;

            a.Ulice = vlastnik.adStreet;

            // Only a zip code of exactly five characters is copied, so "110 00", with six
            // characters, is dropped.
            if (!string.IsNullOrEmpty(vlastnik.adZipCode) && vlastnik.adZipCode.Length == 5)
                a.Psc = vlastnik.adZipCode;

            a.DbID = vlastnik.dbID;
            a.Email = vlastnik.email;
            a.Nazev = vlastnik.firmName;

            if (vlastnik.ic != null)
            {
                t = vlastnik.ic.Trim();
                // decimal.Parse throws on a non-numeric IC. Unlike a bad house number, a malformed
                // IC therefore aborts the whole conversion.
                if (!string.IsNullOrEmpty(t))
                    a.IC = decimal.Parse(t);
            }

            a.Prijmeni = vlastnik.pnLastName;
            a.Jmeno = vlastnik.pnFirstName;
            a.Nazev3 = vlastnik.pnLastNameAtBirth;
            a.Nazev2 = vlastnik.pnMiddleName;

            a.Telefon = vlastnik.telNumber;

            return a;
        }
    }
}
