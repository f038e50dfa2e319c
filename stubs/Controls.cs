// Stand-in for the maker's framework (Welririx.UI.Web.Controls): the page that serves an
// applet's view, thin subclasses of System.Web's own controls, the commands an applet queues for
// its view, and the picked rows of a search.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// A view of the innermost open window: copies posted values into the component properties
    /// the controls are bound to, calls the applet method the raising control names, then writes
    /// the bound values back, applies the applet's queued commands and shows a failed result.
    /// </summary>
    public class Page : System.Web.UI.Page
    {
        public const string StartUrl = "~/stubs/Start.aspx";

        private readonly List<string> m_messages = new List<string>();
        private ChildVisualApplet m_applet;

        public ChildVisualApplet Applet
        {
            get { return m_applet ?? (m_applet = Window(Session)); }
        }

        /// <summary>The innermost open window of the session.</summary>
        public static ChildVisualApplet Window(HttpSessionState session)
        {
            ChildVisualApplet window = session[ChildVisualApplet.WindowKey] as ChildVisualApplet;
            while (window != null && window.Child != null)
                window = window.Child;
            return window;
        }

        /// <summary>The view of a window; user controls are shown inside View.aspx.</summary>
        public static string Url(ChildVisualApplet window)
        {
            if (window == null)
                return StartUrl + "?Closed=1";
            return window.ViewUrl.EndsWith(".ascx") ? "~/stubs/View.aspx" : window.ViewUrl;
        }

        public static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in Descendants(child))
                    yield return inner;
            }
        }

        public static Control FindById(Control parent, string id)
        {
            return parent == null ? null : Descendants(parent).FirstOrDefault(c => c.ID == id);
        }

        public void ShowMessage(string message)
        {
            m_messages.Add(message);
        }

        protected override void OnPreInit(EventArgs e)
        {
            if (Applet == null || Url(Applet) != AppRelativeVirtualPath)
                Response.Redirect(Url(Applet));
            Applet.View = this;
            base.OnPreInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Result result = Applet.LoadView();
            if (IsPostBack)
            {
                Applet.IsPostValid = true;
                foreach (Control control in Descendants(this))
                    Post(control);
                result += Raise(FindControl(Request.Form["__EVENTTARGET"] ?? ""), Request.Form["__EVENTARGUMENT"]);
            }
            if (Window(Session) != Applet)
            {
                // This view is not shown, so what was queued for it is dropped.
                Applet.Page.Commands.Clear();
                Response.Redirect(Url(Window(Session)));
            }
            if (!result.IsSuccess)
                m_messages.AddRange(result.Messages);
            foreach (EditBox box in Descendants(this).OfType<EditBox>())
            {
                object owner;
                PropertyInfo property;
                if (Applet.ResolveBinding(box.Binding, out owner, out property))
                    box.Text = Convert.ToString(property.GetValue(owner));
            }
            foreach (Command command in Applet.Page.Commands)
                command.Apply(this);
            Applet.Page.Commands.Clear();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScript.GetPostBackEventReference(this, "");
            Form.Controls.AddAt(0, new LiteralControl("<h3>" + HttpUtility.HtmlEncode(Applet.Title) + "</h3><p class=\"messages\">"
                + HttpUtility.HtmlEncode(string.Join(" ", m_messages)) + "</p>"));
        }

        private void Post(Control control)
        {
            EditBox box = control as EditBox;
            object owner;
            PropertyInfo property;
            if (box != null)
            {
                Applet.ControlValues[box.ID] = box.Text;
                if (!box.ReadOnly && Applet.ResolveBinding(box.Binding, out owner, out property))
                {
                    try
                    {
                        property.SetValue(owner, box.Text.Length == 0 && property.PropertyType != typeof(string)
                            ? Activator.CreateInstance(property.PropertyType) : Convert.ChangeType(box.Text, property.PropertyType));
                    }
                    catch (SystemException)
                    {
                        Applet.IsPostValid = false;
                        box.ValidationMessage = "Invalid value.";
                    }
                }
            }
            else if (control is CheckBox)
                Applet.ControlValues[control.ID] = ((CheckBox)control).Checked;
            else if (control is DropDownBox)
                Applet.ControlValues[control.ID] = ((DropDownBox)control).SelectedValue;
        }

        private Result Raise(Control source, string argument)
        {
            EditBox box = source as EditBox;
            TextTemplate link = source as TextTemplate;
            if (box != null)
            {
                Applet.RaisingBinding = box.Binding;
                return Applet.Invoke(argument == "popup" ? box.Popup : box.Changed);
            }
            if (source is NavigationBar)
                return Applet.Invoke(argument);
            if (source is Grid)
                return Applet.Invoke("Select", argument);
            if (link != null)
            {
                Applet.ControlValues[link.Container] = link.Src;
                ((UserControlContainer)FindById(this, link.Container)).Show();
            }
            return Result.Success;
        }
    }

    /// <summary>
    /// The start: creates the applet the URL names (Applet=moniker) and calls its InitView with the
    /// URL's arguments (Args=a,b), then opens the window it opened.
    /// </summary>
    public class StartPage : System.Web.UI.Page
    {
        private string m_message;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string moniker = Request.QueryString["Applet"];
            string args = Request.QueryString["Args"];
            m_message = Request.QueryString["Closed"] != null ? "The window was closed." : "Give Applet=moniker and Args=arguments.";
            if (moniker == null)
                return;
            Session.Remove(ChildVisualApplet.WindowKey);
            ChildVisualApplet applet = ChildVisualApplet.Create(moniker);
            Result result = applet == null ? new Result(this, 0, ResultSeverity.Error, "No applet " + moniker + ".")
                : applet.Invoke("InitView", args == null ? new object[0] : args.Split(','));
            if (Welririx.UI.Web.Controls.Page.Window(Session) != null)
                Response.Redirect(Welririx.UI.Web.Controls.Page.Url(Welririx.UI.Web.Controls.Page.Window(Session)));
            m_message = result.IsSuccess ? "No window was opened." : string.Join(" ", result.Messages);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<html><body><p>{0}</p></body></html>", HttpUtility.HtmlEncode(m_message));
        }
    }

    public class Label : System.Web.UI.WebControls.Label { }

    public class GroupArea : Panel { }

    public class SearchGridLayout : Panel { }

    public class CheckBox : System.Web.UI.WebControls.CheckBox { }

    /// <summary>
    /// A text box bound to a component property ("CompListID.Property..."), with a change event
    /// and a lookup button that call applet methods.
    /// </summary>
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

        protected override void OnPreRender(EventArgs e)
        {
            AutoPostBack = !string.IsNullOrEmpty(Changed);
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!string.IsNullOrEmpty(Popup))
                writer.Write("<input type=\"button\" value=\"...\" onclick=\"{0}\" />", Page.ClientScript.GetPostBackEventReference(this, "popup"));
            if (!string.IsNullOrEmpty(ValidationMessage))
                writer.Write(" <span class=\"validation\">{0}</span>", HttpUtility.HtmlEncode(ValidationMessage));
        }
    }

    public class HTMLComments : EditBox
    {
        public HTMLComments()
        {
            TextMode = TextBoxMode.MultiLine;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Without indentation, so that none of it enters the text.
            int indent = writer.Indent;
            writer.Indent = 0;
            base.Render(writer);
            writer.Indent = indent;
        }
    }

    /// <summary>The buttons of a window, each calling an applet method: "Text:Method,Text:Method".</summary>
    public class NavigationBar : WebControl
    {
        public string Buttons { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            foreach (string[] button in Buttons.Split(',').Select(b => b.Split(':')))
                writer.Write("<input type=\"button\" value=\"{0}\" onclick=\"{1}\" /> ", button[0], Page.ClientScript.GetPostBackEventReference(this, button[1]));
        }
    }

    /// <summary>The rows of the window's last search; a click on a row picks it.</summary>
    [ParseChildren(false)]
    public class Grid : WebControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
            SearchApplet applet = ((Page)Page).Applet as SearchApplet;
            List<GridRow> rows = applet == null ? new List<GridRow>() : applet.Rows;
            List<string> columns = Controls.OfType<GridColumn>().Select(c => c.CommonID).ToList();
            if (columns.Count == 0 && rows.Count > 0)
                columns = rows[0].Cells.Keys.ToList();
            writer.Write("<table border=\"1\"><tr>");
            foreach (string column in columns)
                writer.Write("<th>{0}</th>", HttpUtility.HtmlEncode(column.Substring(column.IndexOf('.') + 1)));
            for (int i = 0; i < rows.Count; i++)
            {
                writer.Write("</tr><tr style=\"cursor:pointer\" onclick=\"{0}\">", Page.ClientScript.GetPostBackEventReference(this, i.ToString()));
                foreach (string column in columns)
                {
                    GridCell cell;
                    rows[i].Cells.TryGetValue(column, out cell);
                    writer.Write("<td>{0}</td>", cell == null ? "" : HttpUtility.HtmlEncode(Convert.ToString(cell.Value)));
                }
            }
            writer.Write("</tr></table>");
        }
    }

    public class GridColumn : Control
    {
        public string CommonID { get; set; }
    }

    [ParseChildren(false)]
    public class DropDownBox : DropDownList
    {
        protected override void AddParsedSubObject(object obj)
        {
            DropDownItem item = obj as DropDownItem;
            if (item != null)
                Items.Add(new ListItem(item.Text, item.Value ?? item.Text));
        }
    }

    public class DropDownItem : Control
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A link that shows another user control (Src) in a container.</summary>
    public class TextTemplate : WebControl
    {
        public string Text { get; set; }
        public string Container { get; set; }
        public string Src { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<a href=\"javascript:{0}\">{1}</a>", Page.ClientScript.GetPostBackEventReference(this, ""), HttpUtility.HtmlEncode(Text));
        }
    }

    /// <summary>
    /// A container that loads a user control: the one a link showed in it, else its Src, else
    /// the view of the window.
    /// </summary>
    public class UserControlContainer : PlaceHolder
    {
        public string Src { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Show();
        }

        public void Show()
        {
            ChildVisualApplet applet = ((Page)Page).Applet;
            object shown;
            applet.ControlValues.TryGetValue(ID, out shown);
            Control view = Page.LoadControl((string)shown ?? Src ?? applet.ViewUrl);
            view.ID = ID + "View";
            Controls.Clear();
            Controls.Add(view);
        }
    }

    public abstract class Command
    {
        public abstract void Apply(Page page);
    }

    public class CmdSetControlValue : Command
    {
        public CmdSetControlValue(string controlId, object value)
        {
            ControlID = controlId;
            Value = value;
        }

        public string ControlID { get; private set; }
        public object Value { get; private set; }

        public override void Apply(Page page)
        {
            ITextControl control = Page.FindById(page, ControlID) as ITextControl;
            if (control != null)
                control.Text = Convert.ToString(Value);
        }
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

        public override void Apply(Page page)
        {
            EditBox box = Page.FindById(page, ControlID) as EditBox;
            if (box != null)
                box.ValidationMessage = Message;
            else
                page.ShowMessage(Message);
        }
    }

    public class CmdShowMessageBox : Command
    {
        public enum MessageBoxType { Information, Exclamation }

        public CmdShowMessageBox(string message, MessageBoxType type)
        {
            Message = message;
        }

        public string Message { get; private set; }

        public override void Apply(Page page)
        {
            page.ShowMessage(Message);
        }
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
