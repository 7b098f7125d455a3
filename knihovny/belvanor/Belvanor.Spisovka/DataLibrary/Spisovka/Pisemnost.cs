/*
 * LINQ to SQL mapping of a document with its deliveries and attachments. Each relation is kept in
 * sync from both sides: the document's EntitySets set the child's Pisemnost on add and remove, and
 * the child's Pisemnost setter adds or removes itself in the parent's set. Guards in the setters
 * stop this from looping. Item on PrilohaPisemnosti has no Column attribute, so LINQ to SQL
 * neither loads nor saves it, and it is null on rows read back.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Belvanor.Spisovka.DataLibrary.Spisovka
{
    [Table(Name = "Pisemnost")]
    public class Pisemnost
    {
        /// <summary>
        /// Backing stores named in the Association attributes. LINQ to SQL fills them through
        /// Storage, bypassing the property setters.
        /// </summary>
        private EntitySet<Zasilka> _Zasilky;
        private EntitySet<PrilohaPisemnosti> _PrilohyPisemnosti;

        public Pisemnost()
        {
            // The callbacks run when an item is added to or removed from the set. Adding delivery
            // z runs z.Pisemnost = this. The setter then finds the entity already equal to this
            // and already assigned, so it does nothing further.
            _Zasilky = new EntitySet<Zasilka>(z => z.Pisemnost = this, z => z.Pisemnost = null);
            _PrilohyPisemnosti = new EntitySet<PrilohaPisemnosti>(p => p.Pisemnost = this, p => p.Pisemnost = null);
        }

        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Typ { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public byte? Stav { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid VlastnikId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid? PodaciDenikId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Aktivita { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Vec { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? DatumPodani { get; set; }

        /// <summary>
        /// Holds the Zasilka rows whose PisemnostId equals this Id.
        /// </summary>
        [Association(Storage = "_Zasilky", ThisKey = "Id", OtherKey = "PisemnostId")]
        public EntitySet<Zasilka> Zasilky
        {
            get { return _Zasilky; }
            // Assign replaces the contents, not the set object, so the callbacks given in the
            // constructor stay attached.
            set { _Zasilky.Assign(value); }
        }

        [Association(Storage = "_PrilohyPisemnosti", ThisKey = "Id", OtherKey = "PisemnostId")]
        public EntitySet<PrilohaPisemnosti> PrilohyPisemnosti
        {
            get { return _PrilohyPisemnosti; }
            set { _PrilohyPisemnosti.Assign(value); }
        }
    }

    [Table(Name = "Zasilka")]
    public class Zasilka
    {
        private EntityRef<Pisemnost> _Pisemnost;

        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid PisemnostId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Poradi { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Typ { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public byte? Stav { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ZpusobOdeslani { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int? ZpusobOdeslaniPodrobne { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Aktivita { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime DatumVytvoreni { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? DatumOdeslani { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? DatumDoruceni { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string DmID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string DbID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string DbIDOwn { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Nazev { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Ulice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CisloJednaci { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SpisovaZnacka { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CisloJednaciOwn { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SpisovaZnackaOwn { get; set; }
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
        /// IsForeignKey marks this side as holding the key: PisemnostId here points to
        /// Pisemnost.Id.
        /// </summary>
        [Association(Storage = "_Pisemnost", ThisKey = "PisemnostId", OtherKey = "Id", IsForeignKey = true)]
        public Pisemnost Pisemnost
        {
            get { return _Pisemnost.Entity; }
            set
            {
                Pisemnost puvodni = _Pisemnost.Entity;
                // Proceeds when the value differs or nothing was loaded or assigned yet. An early
                // null assignment is therefore still recorded as assigned.
                if (puvodni != value || !_Pisemnost.HasLoadedOrAssignedValue)
                {
                    if (puvodni != null)
                    {
                        // Cleared before Remove, so the remove callback's Pisemnost = null meets a
                        // null entity that was already assigned and returns without recursing.
                        _Pisemnost.Entity = null;
                        puvodni.Zasilky.Remove(this);
                    }
                    _Pisemnost.Entity = value;
                    if (value != null)
                    {
                        value.Zasilky.Add(this);
                        // The key is copied at assignment. Setting null leaves PisemnostId at its
                        // old value, because the column is a non-nullable Guid.
                        PisemnostId = value.Id;
                    }
                }
            }
        }
    }

    [Table(Name = "PrilohaPisemnosti")]
    public class PrilohaPisemnosti
    {
        private EntityRef<Pisemnost> _Pisemnost;

        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid PisemnostId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Nazev { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string PodminkaOdeslaniPrilohy { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Aktivita { get; set; }

        /// <summary>
        /// Obsah přílohy přijatý z ISDS, než se uloží do úložiště (není sloupec).
        /// </summary>
        public byte[] Item { get; set; }

        /// <summary>
        /// Same pattern as Zasilka.Pisemnost, working on the document's PrilohyPisemnosti set.
        /// </summary>
        [Association(Storage = "_Pisemnost", ThisKey = "PisemnostId", OtherKey = "Id", IsForeignKey = true)]
        public Pisemnost Pisemnost
        {
            get { return _Pisemnost.Entity; }
            set
            {
                Pisemnost puvodni = _Pisemnost.Entity;
                if (puvodni != value || !_Pisemnost.HasLoadedOrAssignedValue)
                {
                    if (puvodni != null)
                    {
                        _Pisemnost.Entity = null;
                        // Removing after clearing the entity makes the callback's null assignment
                        // a no-op, as for deliveries.
                        puvodni.PrilohyPisemnosti.Remove(this);
                    }
                    _Pisemnost.Entity = value;
                    if (value != null)
                    {
                        value.PrilohyPisemnosti.Add(this);
                        PisemnostId = value.Id;
                    }
                }
            }
        }
    }
}
