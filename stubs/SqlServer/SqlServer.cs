// Zástupce SQL Serveru, který tu mít nelze: poskytovatel ADO.NET pro LINQ to SQL nad MariaDB (MySqlConnector).
// Spojení zapne sql_mode MSSQL ([hranaté] závorky), příkaz přepíše SELECT TOP (n) na LIMIT n,
// transakce vrací obalující spojení. Jen to, co LINQ to SQL potřebuje.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Stubs.SqlServer
{
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlServerConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqlServerCommand(new MySqlCommand());
        }

        public override DbParameter CreateParameter()
        {
            // Returns a MySqlParameter, where SqlClient would give a SqlParameter.
            return new MySqlParameter();
        }
    }

    public sealed class SqlServerConnection : DbConnection
    {
        internal readonly MySqlConnection Vnitrni = new MySqlConnection();

        public override string ConnectionString { get { return Vnitrni.ConnectionString; } set { Vnitrni.ConnectionString = value; } }
        public override string Database { get { return Vnitrni.Database; } }
        public override string DataSource { get { return Vnitrni.DataSource; } }
        public override string ServerVersion { get { return Vnitrni.ServerVersion; } }
        public override ConnectionState State { get { return Vnitrni.State; } }
        protected override DbProviderFactory DbProviderFactory { get { return SqlServerFactory.Instance; } }

        public override void Open()
        {
            Vnitrni.Open();
            // Unlike SqlConnection, each Open here also switches the session to sql_mode MSSQL,
            // which costs one extra command before the connection is used.
            using (var prikaz = new MySqlCommand("SET sql_mode='MSSQL'", Vnitrni))
                prikaz.ExecuteNonQuery();
        }

        public override void Close()
        {
            Vnitrni.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            Vnitrni.ChangeDatabase(databaseName);
        }

        public override void EnlistTransaction(System.Transactions.Transaction transaction)
        {
            Vnitrni.EnlistTransaction(transaction);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlServerTransaction(this, Vnitrni.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand(Vnitrni.CreateCommand()) { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Vnitrni.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlServerTransaction : DbTransaction
    {
        private readonly SqlServerConnection spojeni;
        internal readonly MySqlTransaction Vnitrni;

        internal SqlServerTransaction(SqlServerConnection spojeni, MySqlTransaction vnitrni)
        {
            this.spojeni = spojeni;
            Vnitrni = vnitrni;
        }

        protected override DbConnection DbConnection { get { return spojeni; } }
        public override IsolationLevel IsolationLevel { get { return Vnitrni.IsolationLevel; } }

        public override void Commit()
        {
            Vnitrni.Commit();
        }

        public override void Rollback()
        {
            Vnitrni.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Vnitrni.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlServerCommand : DbCommand
    {
        private static readonly Regex top = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
        private readonly MySqlCommand vnitrni;
        private SqlServerConnection spojeni;
        private SqlServerTransaction transakce;

        internal SqlServerCommand(MySqlCommand vnitrni)
        {
            this.vnitrni = vnitrni;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return vnitrni.CommandTimeout; } set { vnitrni.CommandTimeout = value; } }
        public override CommandType CommandType { get { return vnitrni.CommandType; } set { vnitrni.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return vnitrni.UpdatedRowSource; } set { vnitrni.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection { get { return vnitrni.Parameters; } }

        protected override DbConnection DbConnection
        {
            get { return spojeni; }
            set
            {
                spojeni = (SqlServerConnection)value;
                vnitrni.Connection = spojeni == null ? null : spojeni.Vnitrni;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transakce; }
            set
            {
                transakce = (SqlServerTransaction)value;
                vnitrni.Transaction = transakce == null ? null : transakce.Vnitrni;
            }
        }

        /// <summary>
        /// SELECT TOP (n) ... převede na SELECT ... LIMIT n (i ve vnořených dotazech).
        /// </summary>
        internal static string Prepsat(string sql)
        {
            Match m;
            // SqlClient sends command text as given, but here each SELECT TOP (n) becomes a LIMIT
            // n, placed before the first unmatched closing parenthesis or at the end. For example,
            // SELECT * FROM (SELECT TOP (1) a FROM t) AS q becomes SELECT * FROM (SELECT  a FROM t
            // LIMIT 1) AS q.
            while ((m = top.Match(sql)).Success)
            {
                int hloubka = 0, konec = m.Index + m.Length;
                for (; konec < sql.Length; konec++)
                {
                    if (sql[konec] == '(') hloubka++;
                    else if (sql[konec] == ')' && --hloubka < 0) break;
                }
                sql = sql.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + sql.Substring(m.Index + m.Length, konec - m.Index - m.Length)
                    + " LIMIT " + m.Groups[2].Value + sql.Substring(konec);
            }
            return sql;
        }

        private MySqlCommand Pripravit()
        {
            vnitrni.CommandText = Prepsat(CommandText);
            return vnitrni;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Pripravit().ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return Pripravit().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Pripravit().ExecuteScalar();
        }

        /// <summary>
        /// The body is empty, so nothing is prepared on the server, unlike SqlCommand.Prepare.
        /// </summary>
        public override void Prepare()
        {
        }

        public override void Cancel()
        {
            vnitrni.Cancel();
        }

        protected override DbParameter CreateDbParameter()
        {
            return vnitrni.CreateParameter();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                vnitrni.Dispose();
            base.Dispose(disposing);
        }
    }
}
