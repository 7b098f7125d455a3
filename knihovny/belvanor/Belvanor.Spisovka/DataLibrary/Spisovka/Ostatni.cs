/*
 * LINQ to SQL mappings for user functions, registers, data box logins and file storage, plus
 * Adresat, a plain unmapped class for data box addresses. UpdateCheck.Never on every column keeps
 * it out of optimistic concurrency checks. An update is then matched by primary key alone and
 * overwrites what is stored.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Belvanor.Spisovka.DataLibrary.Spisovka
{
    [Table(Name = "FunkceUzivatele")]
    public class FunkceUzivatele
    {
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        /// <summary>
        /// Nullable, and ZasilkaServis reads it with Value, which throws when it is null.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid? UzivatelId { get; set; }
    }

    [Table(Name = "PodaciDenik")]
    public class PodaciDenik
    {
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Rok { get; set; }
    }

    /// <summary>
    /// Přihlašovací údaje uživatele do datové schránky; heslo prosté nebo šifrované (Sifrovani).
    /// </summary>
    [Table(Name = "UzivatelDs")]
    public class UzivatelDs
    {
        /// <summary>
        /// The user Id is the primary key, so a user has at most one data box login row.
        /// </summary>
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid UzivatelId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string DbID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Login { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Heslo { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Certifikat { get; set; }
    }

    /// <summary>
    /// Soubor v úložišti pod Id přílohy.
    /// </summary>
    [Table(Name = "UlozisteTISu")]
    public class SouborUlozisteTISu
    {
        /// <summary>
        /// Equals the Id of the attachment whose content is stored here.
        /// </summary>
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string NazevSouboru { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Binary Data { get; set; }
    }

    /// <summary>
    /// Adresát (vlastník datové schránky).
    /// </summary>
    public class Adresat
    {
        public string DbID { get; set; }
        public string Nazev { get; set; }
        public string Nazev2 { get; set; }
        public string Nazev3 { get; set; }
        public string Jmeno { get; set; }
        public string Prijmeni { get; set; }
        public decimal? IC { get; set; }
        public string Ulice { get; set; }
        public int? CisloDomovni { get; set; }
        public int? CisloOrientacni { get; set; }
        /// <summary>
        /// The letter printed right after the orientation number, as in 3a.
        /// </summary>
        public char? ZnakOrientacni { get; set; }
        public string Obec { get; set; }
        public string CastObce { get; set; }
        public string Posta { get; set; }
        public string Psc { get; set; }
        public string Stat { get; set; }
        public string Email { get; set; }
        public string Telefon { get; set; }
    }
}
