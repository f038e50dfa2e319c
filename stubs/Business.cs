// Stand-in for the maker's framework (Welririx.Core.Business, .ServerApplication and
// .AccessControl): components that load one table row through reflection, their collections,
// the server's date and local strings, and the signed-in user.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Resources;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    /// <summary>
    /// A business component over one table row: its public read-write properties of simple
    /// types are the row's columns.
    /// </summary>
    public abstract class Component
    {
        private readonly string m_keyColumn;
        private readonly string m_lookupColumn;

        protected Component(string table, string keyColumn, string lookupColumn)
        {
            Table = table;
            m_keyColumn = keyColumn;
            m_lookupColumn = lookupColumn;
            Clear();
        }

        public string Table { get; private set; }

        /// <summary>The user the component was created for.</summary>
        public User User { get; set; }

        /// <summary>Finds the one row whose lookup column starts with the property's value.</summary>
        public Result Load()
        {
            return Find(m_lookupColumn + " LIKE @p0", Convert.ToString(GetType().GetProperty(m_lookupColumn).GetValue(this)) + "%");
        }

        public Result LoadByKey()
        {
            return Find(m_keyColumn + " = @p0", GetType().GetProperty(m_keyColumn).GetValue(this));
        }

        private Result Find(string where, object value)
        {
            List<Dictionary<string, object>> rows = Database.Query("SELECT * FROM " + Table + " WHERE " + where, value);
            if (rows.Count == 0)
                return new Result(this, ResultCodes.NoDataFound, ResultSeverity.Information, "No " + Table + " found.");
            if (rows.Count > 1)
                return new Result(this, ResultCodes.TooManyRows, ResultSeverity.Error, "More than one " + Table + " found.");
            Fill(rows[0]);
            return Result.Success;
        }

        public void Fill(IDictionary<string, object> row)
        {
            foreach (PropertyInfo property in Columns())
            {
                object value;
                if (row.TryGetValue(property.Name, out value))
                    property.SetValue(this, value == null ? Default(property.PropertyType) : Convert.ChangeType(value, property.PropertyType));
            }
        }

        public Result Clear()
        {
            foreach (PropertyInfo property in Columns())
                property.SetValue(this, Default(property.PropertyType));
            return Result.Success;
        }

        /// <summary>
        /// Copies the source's same-named properties: simple values are set, and components
        /// held by both copy from each other in turn.
        /// </summary>
        public Result CopyFrom(object source)
        {
            Result result = Result.Success;
            if (source == null)
                return result;
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                PropertyInfo from = source.GetType().GetProperty(property.Name);
                if (from == null)
                    continue;
                if (IsSimple(property.PropertyType))
                {
                    if (property.GetSetMethod() != null)
                        property.SetValue(this, from.GetValue(source));
                }
                else if (property.PropertyType.IsInterface || typeof(Component).IsAssignableFrom(property.PropertyType))
                {
                    if (!typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                    {
                        Component inner = property.GetValue(this) as Component;
                        if (inner != null)
                            result += inner.CopyFrom(from.GetValue(source));
                    }
                }
            }
            return result;
        }

        private IEnumerable<PropertyInfo> Columns()
        {
            foreach (PropertyInfo property in GetType().GetProperties())
                if (property.GetSetMethod() != null && IsSimple(property.PropertyType))
                    yield return property;
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }

        private static object Default(Type type)
        {
            return type == typeof(string) ? NullDefault.StringDefault : Activator.CreateInstance(type);
        }
    }

    /// <summary>The rows of one component's table that a where clause names.</summary>
    public abstract class ComponentCollection<T> : IEnumerable where T : Component, new()
    {
        protected List<T> Items = new List<T>();
        private string m_orderBy = "";

        public int Count { get { return Items.Count; } }

        public object this[int index] { get { return Items[index]; } }

        public Result SetOrderBy(string column, OrderByDirection direction)
        {
            m_orderBy = " ORDER BY " + column + (direction == OrderByDirection.Descending ? " DESC" : "");
            return Result.Success;
        }

        public Result Load(DBOperativeCollection where)
        {
            List<object> values = new List<object>();
            string sql = "SELECT * FROM " + new T().Table + " WHERE " + where.ToSql(values) + m_orderBy;
            Items = new List<T>();
            foreach (Dictionary<string, object> row in Database.Query(sql, values.ToArray()))
            {
                T item = new T();
                item.Fill(row);
                Items.Add(item);
            }
            return Result.Success;
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    public static class ServerApplication
    {
        private static readonly Welririx.Core.ServerApplication.LocalStrings s_strings = new Welririx.Core.ServerApplication.LocalStrings();

        public static DateTime GetDateToday()
        {
            return DateTime.Today;
        }

        public static Welririx.Core.ServerApplication.LocalStrings Strings { get { return s_strings; } }
    }
}

namespace Welririx.Core.ServerApplication
{
    /// <summary>Strings from the .resx that stands beside the owner's class.</summary>
    public class LocalStrings
    {
        public Result LoadLocalString(ref string text, object owner, string id)
        {
            Type type = owner.GetType();
            string found = null;
            try
            {
                found = new ResourceManager(type.FullName, type.Assembly).GetString(id);
            }
            catch (MissingManifestResourceException)
            {
            }
            if (found == null)
                return new Result(owner, 0, ResultSeverity.Error, "No string " + id + " for " + type.FullName + ".");
            text = found;
            return Result.Success;
        }
    }
}

namespace Welririx.Core.AccessControl
{
    public class Employee : Welririx.Core.Business.Component
    {
        public Employee() : base("Employee", "EmployeeID", "EmployeeID") { }

        public string EmployeeID { get; set; }
        public string Name { get; set; }
        public int ApprovalLevelKey { get; set; }
    }

    /// <summary>
    /// The signed-in user, a plain stand-in for sign-in: the employee named by the "EmployeeID"
    /// setting, with the rights the EmployeeRight table gives it.
    /// </summary>
    public class User
    {
        public static string SignedInEmployeeID = ConfigurationManager.AppSettings["EmployeeID"];

        public User(string employeeId)
        {
            Employee = new Employee { EmployeeID = employeeId };
            Employee.LoadByKey();
        }

        public Employee Employee { get; private set; }

        public bool HasAccess(string right)
        {
            return Database.Query("SELECT 1 FROM EmployeeRight WHERE EmployeeID = @p0 AND RightName = @p1", Employee.EmployeeID, right).Count > 0;
        }
    }
}
