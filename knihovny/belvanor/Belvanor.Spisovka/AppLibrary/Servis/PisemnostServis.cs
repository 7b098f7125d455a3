/*
 * Copies received attachment contents into file storage, with one submit for the whole document.
 */
using System.Data.Linq;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;

namespace Belvanor.Spisovka.AppLibrary.Servis
{
    public static class PisemnostServis
    {
        /// <summary>
        /// Uloží obsah (Item) příloh došlé písemnosti do úložiště pod Id přílohy.
        /// </summary>
        public static void UlozitDataPrilohDoslePisemnosti(SpisovkaDataContext db, Pisemnost pisemnost, FunkceUzivatele funkce)
        {
            foreach (PrilohaPisemnosti priloha in pisemnost.PrilohyPisemnosti)
            {
                // Attachments with no content in memory are skipped. For example, rows read back
                // from the database never carry Item.
                if (priloha.Item == null)
                    continue;
                // The stored file takes the attachment's Id as primary key, so storing the same
                // attachment twice is rejected on submit.
                db.UlozisteTISu.InsertOnSubmit(new SouborUlozisteTISu() { Id = priloha.Id, NazevSouboru = priloha.Nazev, Data = new Binary(priloha.Item) });
            }
            db.SubmitChanges();
        }
    }
}
