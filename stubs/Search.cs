// Stand-in for the maker's framework (Welririx.Search): search windows that list the rows a
// where clause names and close with the picked row, and the generic lookup over one table.
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
    public abstract class SearchApplet : ChildVisualApplet
    {
        private DBOperativeCollection m_baseWhere = new DBOperativeCollection();
        private GridRow m_selected;

        protected SearchApplet()
        {
            Rows = new List<GridRow>();
        }

        /// <summary>The rows the last search found.</summary>
        public List<GridRow> Rows { get; private set; }

        protected Result InitView(bool isModal, bool isMultiSelect, string url, DBOperativeCollection where = null)
        {
            m_baseWhere = where ?? new DBOperativeCollection();
            return OpenModalWindow(url, 600, 400, Title);
        }

        /// <summary>
        /// Lists the rows of the table the where clause names that meet it, the base where given to
        /// InitView when asked, and each search box of the view that holds a value.
        /// </summary>
        protected Result PerformSearch(DBOperativeCollection where, bool withBaseWhere)
        {
            DBOperativeCollection all = new DBOperativeCollection();
            all.AddRange(where);
            if (withBaseWhere)
                all.AddRange(m_baseWhere);
            if (View != null)
            {
                foreach (EditBox box in Welririx.UI.Web.Controls.Page.Descendants(View).OfType<EditBox>())
                    if (!string.IsNullOrEmpty(box.CommonID) && box.Text.Length > 0)
                        all.Add(new IDOperativeByCommonID(null, box.CommonID, ComparisonOperator.Like, box.Text));
            }
            List<object> values = new List<object>();
            string sql = "SELECT * FROM " + all.Table + " WHERE " + all.ToSql(values);
            Rows = Database.Query(sql, values.ToArray()).Select(row => new GridRow(all.Table, row)).ToList();
            return Result.Success;
        }

        /// <summary>Picks a row of the last search and closes with it.</summary>
        public Result Select(int index)
        {
            m_selected = Rows[index];
            return CloseModalView(true);
        }

        public Result Close()
        {
            return CloseModalView(false);
        }

        protected override object[] CloseValues()
        {
            return new object[] { new GridState(m_selected) };
        }
    }

    /// <summary>The framework's generic lookup: the rows of one table whose column starts with a value.</summary>
    public class GenericSearchApplet : SearchApplet
    {
        protected override string PageUrl { get { return "~/stubs/Lookup.ascx"; } }

        public Result InitView(string table, string column, string prefix, string title)
        {
            Title = title;
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID(null, table + "." + column, ComparisonOperator.Like, prefix));
            return InitView(true, true, PageUrl, where);
        }

        protected override Result InitialLoad()
        {
            return PerformSearch(new DBOperativeCollection(), true);
        }
    }
}
