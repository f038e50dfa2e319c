// Stand-in for the maker's framework (Welririx.Core.Data): where-clause objects turned into
// parameterised SQL, and a small helper that runs it on the SQLite database file.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data
{
    public enum ComparisonOperator { Equal, Like, LessThanOrEqual, GreaterThanOrEqual, IsNull }

    public enum Concatinator { And, Or }

    public enum OrderByDirection { Ascending, Descending }

    /// <summary>One part of a where clause.</summary>
    public abstract class DBOperative
    {
        public abstract string ToSql(List<object> values);

        /// <summary>The table the first common ID names.</summary>
        public abstract string Table { get; }
    }

    /// <summary>A comparison of the column a common ID ("Table.Column") names with a value.</summary>
    public class IDOperativeByCommonID : DBOperative
    {
        private readonly string m_commonId;
        private readonly ComparisonOperator m_operator;
        private readonly object m_value;

        public IDOperativeByCommonID(string family, string commonId, ComparisonOperator op, object value)
        {
            m_commonId = commonId;
            m_operator = op;
            m_value = value;
        }

        public override string Table { get { return m_commonId.Split('.')[0]; } }

        public override string ToSql(List<object> values)
        {
            if (m_operator == ComparisonOperator.IsNull)
                return m_commonId + " IS NULL";
            values.Add(m_operator == ComparisonOperator.Like ? Convert.ToString(m_value) + "%" : m_value);
            string parameter = " @p" + (values.Count - 1);
            switch (m_operator)
            {
                case ComparisonOperator.Like: return m_commonId + " LIKE" + parameter;
                case ComparisonOperator.LessThanOrEqual: return m_commonId + " <=" + parameter;
                case ComparisonOperator.GreaterThanOrEqual: return m_commonId + " >=" + parameter;
                default: return m_commonId + " =" + parameter;
            }
        }
    }

    /// <summary>A bracketed list joined by its inner concatinator, joined to the outer list by the other.</summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_items;
        private readonly Concatinator m_inner;

        public IDOpNestCollection(DBOperativeCollection items, Concatinator inner, Concatinator outer)
        {
            m_items = items;
            m_inner = inner;
            Outer = outer;
        }

        public Concatinator Outer { get; private set; }

        public override string Table { get { return m_items.Table; } }

        public override string ToSql(List<object> values)
        {
            return "(" + m_items.ToSql(values, m_inner) + ")";
        }
    }

    public class DBOperativeCollection : List<DBOperative>
    {
        public string Table
        {
            get { return Count > 0 ? this[0].Table : null; }
        }

        public string ToSql(List<object> values, Concatinator join = Concatinator.And)
        {
            StringBuilder sql = new StringBuilder();
            foreach (DBOperative item in this)
            {
                if (sql.Length > 0)
                {
                    IDOpNestCollection nest = item as IDOpNestCollection;
                    sql.Append((nest != null ? nest.Outer : join) == Concatinator.Or ? " OR " : " AND ");
                }
                sql.Append(item.ToSql(values));
            }
            return sql.Length > 0 ? sql.ToString() : "1 = 1";
        }
    }

    /// <summary>
    /// Runs SQL with parameters @p0, @p1, ... on the SQLite file named by the "Database" setting
    /// (relative to the application's folder); the file is created from src/Billing.sql on first use.
    /// </summary>
    public static class Database
    {
        public static string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            ConfigurationManager.AppSettings["Database"] ?? "App_Data/Billing.db");

        private static readonly object s_create = new object();

        public static List<Dictionary<string, object>> Query(string sql, params object[] values)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqliteConnection connection = Open())
            using (SqliteDataReader reader = Command(connection, sql, values).ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>Runs a statement and returns the last inserted row ID.</summary>
        public static long Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            {
                Command(connection, sql, values).ExecuteNonQuery();
                return (long)Command(connection, "SELECT last_insert_rowid()").ExecuteScalar();
            }
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, params object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i];
                if (value is DateTime)
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                else if (value is decimal)
                    value = (double)(decimal)value;
                command.Parameters.AddWithValue("@p" + i, value ?? DBNull.Value);
            }
            return command;
        }

        private static SqliteConnection Open()
        {
            lock (s_create)
            {
                bool isNew = !File.Exists(FilePath);
                if (isNew)
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                SqliteConnection connection = new SqliteConnection("Data Source=" + FilePath);
                connection.Open();
                if (isNew)
                    Command(connection, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "src/Billing.sql"))).ExecuteNonQuery();
                return connection;
            }
        }
    }
}
