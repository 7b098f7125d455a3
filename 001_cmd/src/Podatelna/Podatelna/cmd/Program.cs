/*
 * Runs a console job whose steps are chosen by command-line switches. It reads user,
 * user-function, registry-book and web-service-set ids from tisnet.config.json, then loads
 * web-service addresses from the database for that set, then runs the send-and-receive action
 * and/or the transfer-everything action. The static constructor sets up the logger and the
 * assembly probing path before Main runs. Failures in the later steps are logged and rethrown.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Belvanor.Podatelna.DsLibrary;
using Belvanor.Podatelna.DsLibrary.Akce;
using Belvanor.TISNet.AppLibrary;

namespace PodatelnaCmd
{
    class Program
    {
        static NLog.Logger logger;

        static Program()
        {
            logger = NLog.LogManager.GetCurrentClassLogger();
            // The first and last folders get the RelativeSearchPath prefix, while the three middle
            // folders are listed without it.
            string paths = string.Format(@"{0}knihovny\belvanor;knihovny\devexpress;knihovny\sql;knihovny\chilkat;{0}knihovny\ostatni", AppDomain.CurrentDomain.RelativeSearchPath);
            // The method is looked up by reflection, and the ?. means nothing is set and no
            // exception is thrown if it is not found.
            typeof(AppDomain).GetMethod("InternalSetPrivateBinPath", BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(AppDomain.CurrentDomain, new object[] { paths });
        }
        /// <summary>
        /// argumenty:
        /// -p přenést vše do spisovky
        /// -o odeslat a přijmout
        /// -i pubinvoke
        /// </summary>

        static Guid uzivatelId, funkceUzivateleId, podaciDenikId, wsSadaId;

        [STAThread]
        static void Main(string[] args)
        {
            EngineAplikace.SpolupracujeSDatabaziTopeko = true;
            // The returned flag is discarded, so a false result ends the process without an error.
            ZpracovaniCmd(args);
        }

        static bool ZpracovaniCmd(string[] args)
        {
            bool prenestDoSpisovky = args.Contains("-p");
            bool odeslatAPrijmout = args.Contains("-o");
            bool pubinvoke = args.Contains("-i");

            // Only -p and -o select work, so arguments such as {"-i"} alone return false before
            // any configuration is read.
            if (args == null || args.Length == 0 || !(prenestDoSpisovky | odeslatAPrijmout)) return false;

            PodatelnaConfig config;

            string cestaProgramu = Assembly.GetEntryAssembly().Location;
            // The config file is found beside the entry assembly, not in the working directory.
            using (StreamReader sr = new StreamReader(Path.Combine(Path.GetDirectoryName(cestaProgramu), "tisnet.config.json")))
            {
                config = JsonConvert.DeserializeObject<PodatelnaConfig>(sr.ReadToEnd());
            }
            uzivatelId = config.UzivatelId;
            funkceUzivateleId = config.FunkceUzivateleId;
            podaciDenikId = config.PodaciDenikId;
            wsSadaId = config.WsSadaId;

            // All four ids must be non-empty, and otherwise each value is logged so the empty one
            // can be spotted and no action runs.
            if (funkceUzivateleId == Guid.Empty || podaciDenikId == Guid.Empty || wsSadaId == Guid.Empty || uzivatelId == Guid.Empty)
            {
                logger.Warn("uzivatelId={0}", uzivatelId);
                logger.Warn("funkceUzivatele={0}", funkceUzivateleId);
                logger.Warn("podaciDenikId={0}", podaciDenikId);
                logger.Warn("wsSadaId={0}", wsSadaId);
                return false; 
            }
            logger.Info("Spouštím aplikaci, vstupní parametry jsou v pořádku (funkce, uzivatel, denik, sada) {0},{1},{2},{3}", funkceUzivateleId, uzivatelId, podaciDenikId, wsSadaId);

            // Především nastavit id uživatele
            EngineAplikace.IdUzivatele = config.UzivatelId;
            try
            {
                // This runs before either action, so a failure here stops both from starting.
                Nastaveni.NacistAdresyDsWebovychSluzebZDatabaze(wsSadaId);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Chyba při načtení webových služeb z databáze");
                throw ex;
            }
            if (odeslatAPrijmout)
            {
                try
                {
                    OdeslatAPrijmout.Provest(funkceUzivateleId, podaciDenikId);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Chyba při akci odeslat a přijmout");

                    throw ex;
                }
            }

            // When both switches are given, this runs after send-and-receive, and it is not
            // reached if that action threw.
            if (prenestDoSpisovky)
            {
                try
                {
                    PrenestVseDoSpisovky.Provest(funkceUzivateleId);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Chyba při akci přenést vše do spisovky");

                    throw ex;
                }
            }
            // True is returned only after every requested action has finished without an
            // exception.
            return true;
        }
    }
}
