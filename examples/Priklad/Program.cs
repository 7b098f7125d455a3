/*
 * Command-line example that sets the signed-in user, loads web service addresses for a fixed set,
 * then runs one command chosen by the first argument. The id command looks up one data box by its
 * ID, hledat searches by box type and optional filters, and info prints the owner and user of the
 * signed-in box. Found addresses are printed by Vypsat. The exit code is 0 after any command and
 * 2, with a usage line, when the first argument is missing or unknown.
 */
using System;
using Belvanor.Podatelna.DsLibrary;
using Belvanor.Podatelna.DsLibrary.Akce;
using Belvanor.Podatelna.DsLibrary.Vycty;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.AppLibrary;

namespace Priklad
{
    /// <summary>
    /// Příklad programu, který volá knihovnu podatelny: vyhledání datových schránek,
    /// vlastník a uživatel přihlášené schránky. Nastaven jako PodatelnaCmd (první úřad ukázkové podatelny).
    /// </summary>
    class Program
    {
        /// <summary>
        /// Fixed identifiers: the web service set passed to the address loader, and the user made
        /// current in the engine and, for info, in Nastaveni.
        /// </summary>
        static readonly Guid WsSadaId = new Guid("11111111-0000-4000-8000-000000000001");
        static readonly Guid UzivatelId = new Guid("11111111-0000-4000-8000-000000000101");

        static int Main(string[] args)
        {
            // Both calls run before a command is chosen, so they also run on the usage path.
            EngineAplikace.IdUzivatele = UzivatelId;
            Nastaveni.NacistAdresyDsWebovychSluzebZDatabaze(WsSadaId);

            // With no arguments the switch gets null, no case matches and the usage line follows.
            switch (args.Length > 0 ? args[0] : null)
            {
                case "id":
                    Adresat nalezeny = VyhledaniDsSchranky.VyhledatPodleDbID(args[1]);
                    if (nalezeny == null)
                        Console.WriteLine("Schránka {0} nenalezena.", args[1]);
                    else
                        Vypsat(nalezeny);
                    return 0;

                case "hledat":
                    Adresat filtr = new Adresat();
                    DateTime? narozen = null;
                    // Options are read in pairs from index 2, because args[1] is the box type. For
                    // "hledat PO --obec Brno --nazev" (5 items), i=2 sets Obec, then at i=4 the
                    // test 5 < 5 fails, so the trailing --nazev without a value is ignored.
                    // Unknown options are skipped silently.
                    for (int i = 2; i + 1 < args.Length; i += 2)
                    {
                        if (args[i] == "--nazev") filtr.Nazev = args[i + 1];
                        else if (args[i] == "--obec") filtr.Obec = args[i + 1];
                        else if (args[i] == "--prijmeni") filtr.Prijmeni = args[i + 1];
                        else if (args[i] == "--narozen") narozen = DateTime.Parse(args[i + 1]);
                    }
                    // This overload is case-sensitive and throws ArgumentException for a name that
                    // is not a TypyDsSchranek member.
                    TypyDsSchranek typ = (TypyDsSchranek) Enum.Parse(typeof(TypyDsSchranek), args[1]);
                    var nalezene = VyhledaniDsSchranky.VyhledatPodleAdresata(typ, filtr, narozen);
                    Console.WriteLine("Nalezeno schránek: {0}", nalezene.Count);
                    foreach (Adresat a in nalezene)
                        Vypsat(a);
                    return 0;

                case "info":
                    Nastaveni.IdUzivatele = UzivatelId;
                    Console.WriteLine("Vlastník schránky {0}: {1}, {2} {3}, {4}, IČ {5}", Nastaveni.DbOwnerInfo.dbID, Nastaveni.DbOwnerInfo.firmName,
                        Nastaveni.DbOwnerInfo.adStreet, Nastaveni.DbOwnerInfo.adNumberInStreet, Nastaveni.DbOwnerInfo.adCity, Nastaveni.DbOwnerInfo.ic);
                    Console.WriteLine("Uživatel: {0} {1} ({2}, {3}, oprávnění {4})", Nastaveni.DbUserInfo.pnFirstName, Nastaveni.DbUserInfo.pnLastName,
                        Nastaveni.DbUserInfo.userID, Nastaveni.DbUserInfo.userType, Nastaveni.DbUserInfo.userPrivils);
                    Console.WriteLine("Vlastník načten: {0}", Nastaveni.JeNactenVlastnik);
                    Nastaveni.ObnovDbOwnerInfo();
                    Console.WriteLine("Po obnovení načten: {0}", Nastaveni.JeNactenVlastnik);
                    return 0;
            }
            Console.Error.WriteLine("Použití: Priklad.exe id DBID | hledat TYP [--nazev N] [--obec O] [--prijmeni P] [--narozen RRRR-MM-DD] | info");
            return 2;
        }

        static void Vypsat(Adresat a)
        {
            // Null values print as empty text. House number 12, orientation number 3 and letter
            // 'a' give "12/3a", and with no letter "12/3".
            Console.WriteLine("{0} {1} {2}, {3} {4}/{5}{6}, {7} {8}, IČ {9}, schránka {10}",
                a.Nazev, a.Jmeno, a.Prijmeni, a.Ulice, a.CisloDomovni, a.CisloOrientacni, a.ZnakOrientacni, a.Psc, a.Obec, a.IC, a.DbID);
        }
    }
}
