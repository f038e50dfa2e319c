// Stand-in for the maker's framework (Welririx.Core): results, defaults and conversions, written
// from the project's calls only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welririx
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}

namespace Welririx.Core
{
    public enum ResultSeverity { Success, Information, Warning, Error }

    public static class ResultCodes
    {
        public const long NoDataFound = 100;
        public const long TooManyRows = 101;
    }

    /// <summary>
    /// Outcome of an operation: every message added to it, the worst severity, the first error's
    /// code and whether some part found no data.
    /// </summary>
    public class Result
    {
        private readonly List<Entry> m_entries = new List<Entry>();

        private class Entry
        {
            public long Code;
            public ResultSeverity Severity;
            public string Message;
        }

        private Result() { }

        public Result(object source, long code, ResultSeverity severity, string message)
        {
            m_entries.Add(new Entry { Code = code, Severity = severity, Message = message });
        }

        public static Result Success { get { return new Result(); } }

        public static Result operator +(Result left, Result right)
        {
            Result sum = new Result();
            sum.m_entries.AddRange(left.m_entries);
            if (right != null)
                sum.m_entries.AddRange(right.m_entries);
            return sum;
        }

        public ResultSeverity Severity
        {
            get { return m_entries.Select(e => e.Severity).DefaultIfEmpty(ResultSeverity.Success).Max(); }
        }

        public bool IsSuccess { get { return Severity != ResultSeverity.Error; } }

        public bool IsNoDataFound { get { return m_entries.Any(e => e.Code == ResultCodes.NoDataFound); } }

        public long Code
        {
            get { return m_entries.Where(e => e.Severity == ResultSeverity.Error).Select(e => e.Code).FirstOrDefault(); }
        }

        public IEnumerable<string> Messages { get { return m_entries.Select(e => e.Message); } }
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
        public const bool BoolDefault = false;
        public const decimal DecimalDefault = 0m;
        public const int IntDefault = 0;
    }

    public static class Converter
    {
        public static string CastToString(object value)
        {
            return value == null || value is DBNull ? NullDefault.StringDefault : Convert.ToString(value);
        }

        public static int CastToInt(object value)
        {
            return value == null || value is DBNull ? NullDefault.IntDefault : Convert.ToInt32(value);
        }
    }
}
