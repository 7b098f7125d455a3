/*
 * Maps one row of the view ZobrazeniPisemnostFunkceZasilka, a shipment with columns of its
 * document, so that LINQ to SQL can read it and write it back. Every column is UpdateCheck.Never,
 * so an update or delete finds the row by the key IdZasilky alone and compares no other original
 * value. The document's attachments are reached through PrilohyPisemnosti, which joins on Id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Belvanor.Spisovka.DataLibrary.Spisovka
{
    /// <summary>
    /// Pohled: zásilka (IdZasilky) s její písemností (Id); sloupce zásilky lze měnit.
    /// </summary>
    [Table(Name = "ZobrazeniPisemnostFunkceZasilka")]
    public class ZobrazeniPisemnostFunkceZasilka
    {
        /// <summary>
        /// Created here so that PrilohyPisemnosti never returns null. The Association attribute
        /// names this field by string in Storage, so renaming the field breaks the mapping.
        /// </summary>
        private EntitySet<PrilohaPisemnosti> _PrilohyPisemnosti = new EntitySet<PrilohaPisemnosti>();

        /// <summary>
        /// This is the only key, so within one context all rows that share an IdZasilky resolve to
        /// one tracked object.
        /// </summary>
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid IdZasilky { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Typ { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public byte? Stav { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Vec { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public byte? StavZasilky { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Poradi { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ZpusobOdeslani { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string DmID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string DbID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string DbIDOwn { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? DatumOdeslani { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? DatumDoruceni { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CisloJednaci { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ZasilkaSpisovaZnacka { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ZasilkaCisloJednaciOwn { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ZasilkaSpisovaZnackaOwn { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string KRukam { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool DoVlastnichRukou { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool? PovolitDoruceniFikci { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string dmLegalTitleLaw { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int? dmLegalTitleYear { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string dmLegalTitleSect { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string dmLegalTitlePar { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string dmLegalTitlePoint { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Poznamka { get; set; }

        /// <summary>
        /// The attachments are the PrilohaPisemnosti rows whose PisemnostId equals this row's Id.
        /// Without DataLoadOptions, LINQ to SQL loads them with a separate query the first time
        /// they are read.
        /// </summary>
        [Association(Storage = "_PrilohyPisemnosti", ThisKey = "Id", OtherKey = "PisemnostId")]
        public EntitySet<PrilohaPisemnosti> PrilohyPisemnosti
        {
            get { return _PrilohyPisemnosti; }
            // Assign replaces the contents of the existing set instead of swapping in the given
            // instance, so the field keeps the object that LINQ to SQL tracks.
            set { _PrilohyPisemnosti.Assign(value); }
        }
    }
}
