// Stand-in for the maker's framework (Welririx.UI.Web.Controls): thin subclasses of System.Web's
// own controls, the commands an applet queues for its view, and the picked rows of a search.
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
    }

    public class Label : System.Web.UI.WebControls.Label { }

    public class GroupArea : Panel { }

    public class SearchGridLayout : Panel { }

    public class CheckBox : System.Web.UI.WebControls.CheckBox { }

    /// <summary>A text box bound to a component property ("CompListID.Property").</summary>
    public class EditBox : TextBox
    {
        public string Binding { get; set; }

        /// <summary>The applet method a change calls.</summary>
        public string Changed { get; set; }

        /// <summary>The applet method the lookup button calls.</summary>
        public string Popup { get; set; }

        /// <summary>On a search view, the column ("Table.Column") the box searches.</summary>
        public string CommonID { get; set; }

        public string ValidationMessage { get; set; }
    }

    public class HTMLComments : EditBox { }

    /// <summary>The buttons of a window: "Text:Method,Text:Method".</summary>
    public class NavigationBar : WebControl
    {
        public string Buttons { get; set; }
    }

    public class Grid : WebControl { }

    public class GridColumn : Control
    {
        public string CommonID { get; set; }
        public string HeaderText { get; set; }
    }

    public class DropDownBox : DropDownList { }

    public class DropDownItem : Control
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A link that shows another user control in a container.</summary>
    public class TextTemplate : WebControl
    {
        public string Text { get; set; }
        public string Container { get; set; }
        public string Src { get; set; }
    }

    /// <summary>A container that loads a user control (.ascx).</summary>
    public class UserControlContainer : PlaceHolder
    {
        public string Src { get; set; }
    }

    public abstract class Command { }

    public class CmdSetControlValue : Command
    {
        public CmdSetControlValue(string controlId, object value)
        {
            ControlID = controlId;
            Value = value;
        }

        public string ControlID { get; private set; }
        public object Value { get; private set; }
    }

    public class CmdSetValidationMsg : Command
    {
        public CmdSetValidationMsg(string controlId, string message)
        {
            ControlID = controlId;
            Message = message;
        }

        public string ControlID { get; private set; }
        public string Message { get; private set; }
    }

    public class CmdShowMessageBox : Command
    {
        public enum MessageBoxType { Information, Exclamation }

        public CmdShowMessageBox(string message, MessageBoxType type)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class GridCell
    {
        public object Value { get; set; }
    }

    /// <summary>A row's cells by common ID ("Table.Column").</summary>
    public class GridCells : Dictionary<string, GridCell>
    {
        public GridCell GetByInternalColumnID(string column)
        {
            return this.First(cell => cell.Key.EndsWith("." + column)).Value;
        }
    }

    public class GridRow
    {
        public GridRow(string table, IDictionary<string, object> row)
        {
            Cells = new GridCells();
            foreach (KeyValuePair<string, object> column in row)
                Cells[table + "." + column.Key] = new GridCell { Value = column.Value };
        }

        public GridCells Cells { get; private set; }
    }

    /// <summary>What a search window hands back: the rows picked.</summary>
    public class GridState
    {
        public GridState(GridRow selected)
        {
            SelectedRows = new List<GridRow> { selected };
        }

        public List<GridRow> SelectedRows { get; private set; }
    }
}
