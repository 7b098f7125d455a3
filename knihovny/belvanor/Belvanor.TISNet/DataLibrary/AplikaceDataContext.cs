/*
 * Sets up LINQ to SQL for the application database, either over a connection that Pripojeni builds
 * from a named connection string or over one the caller passes in. Pripojeni is also used by other
 * contexts, and the provider name in the configuration, not this code, decides which ADO.NET
 * classes run the queries. Every column below is UpdateCheck.Never, so updates and deletes match
 * rows by primary key alone.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Belvanor.TISNet.DataLibrary
{
    /// <summary>
    /// Aplikační data TISNet: historie, sady webových služeb ISDS, číselník typů změn.
    /// </summary>
    public class AplikaceDataContext : DataContext
    {
        private static readonly MappingSource mapovani = new AttributeMappingSource();

        public AplikaceDataContext() : this(Pripojeni("Aplikace"))
        {
        }

        public AplikaceDataContext(IDbConnection connection) : base(connection, mapovani)
        {
        }

        public Table<Historie> Historie { get { return GetTable<Historie>(); } }
        public Table<WsSada> WsSady { get { return GetTable<WsSada>(); } }
        public Table<TypZmeny> CiselnikTypZmeny { get { return GetTable<TypZmeny>(); } }

        /// <summary>
        /// Spojení podle pojmenovaného připojovacího řetězce z konfigurace a jeho poskytovatele (DbProviderFactories).
        /// </summary>
        public static DbConnection Pripojeni(string nazev)
        {
            // A name missing from the configuration gives null, which causes a
            // NullReferenceException on the next line. A provider name that is not registered with
            // DbProviderFactories makes GetFactory throw an ArgumentException.
            ConnectionStringSettings nastaveni = ConfigurationManager.ConnectionStrings[nazev];
            DbConnection spojeni = DbProviderFactories.GetFactory(nastaveni.ProviderName).CreateConnection();
            spojeni.ConnectionString = nastaveni.ConnectionString;
            // The connection is returned unopened, and LINQ to SQL opens a closed connection when
            // it runs a query.
            return spojeni;
        }
    }

    /// <summary>
    /// Záznam historie změny objektu (písemnosti, zásilky).
    /// </summary>
    [Table(Name = "Historie")]
    public class Historie
    {
        /// <summary>
        /// Id is not marked IsDbGenerated, so an insert writes whatever Id the object carries.
        /// </summary>
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid ObjektId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid UzivatelId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int TypZmeny { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Popis { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime Datum { get; set; }
    }

    /// <summary>
    /// Jedna webová služba ISDS sady webových služeb.
    /// </summary>
    [Table(Name = "WsSada")]
    public class WsSada
    {
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public Guid WsSadaId { get; set; }
        /// <summary>
        /// WsSadaId and NazevSluzby together form a composite key, so identity tracking and updates
        /// need both values.
        /// </summary>
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public string NazevSluzby { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string UrlPripojeniHeslo { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string UrlPripojeniCertifikat { get; set; }
    }

    /// <summary>
    /// Řádek číselníku typů změn historie.
    /// </summary>
    [Table(Name = "CiselnikTypZmeny")]
    public class TypZmeny
    {
        [Column(IsPrimaryKey = true, UpdateCheck = UpdateCheck.Never)] public int Kod { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Text { get; set; }
    }
}
