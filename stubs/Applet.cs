// Stand-in for the maker's framework (Welririx.UI.Web): the applet base that holds a window's
// components, control values, state and queued page commands, and opens and closes windows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
    public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
    /// <summary>The components of an applet by ID.</summary>
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();
        private readonly ChildVisualApplet m_applet;

        internal ComponentList(ChildVisualApplet applet)
        {
            m_applet = applet;
        }

        public void Add(object component, string id)
        {
            m_items[id] = component;
        }

        public void Add(string moniker, string id)
        {
            Add(m_applet.NewComponent(moniker, m_applet.CurrentUser), id);
        }

        public object GetByID(string id)
        {
            object component;
            m_items.TryGetValue(id, out component);
            return component;
        }
    }

    /// <summary>Commands for the view, applied by the page when it next renders.</summary>
    public class CommandQueue
    {
        public readonly List<Command> Commands = new List<Command>();

        public Result AddCommand(Command command)
        {
            Commands.Add(command);
            return Result.Success;
        }
    }

    /// <summary>
    /// An applet: the logic behind one window. The top-level window is kept in the ASP.NET
    /// session; a child window hangs on its caller.
    /// </summary>
    public abstract class ChildVisualApplet
    {
        public const string WindowKey = "Welririx.Window";

        private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();
        private EventDelegate m_onClose;
        private bool m_loaded;
        private User m_user;

        protected ChildVisualApplet()
        {
            CompList = new ComponentList(this);
            Page = new CommandQueue();
            ControlValues = new Dictionary<string, object>();
            IsPostValid = true;
        }

        public ComponentList CompList { get; private set; }
        public CommandQueue Page { get; private set; }

        /// <summary>The values of the view's controls by ID, as the user left them.</summary>
        public Dictionary<string, object> ControlValues { get; private set; }

        /// <summary>False when a posted value did not fit the property it is bound to.</summary>
        public bool IsPostValid { get; set; }

        /// <summary>The binding of the control that raised the current event.</summary>
        public string RaisingBinding { get; set; }

        /// <summary>The view being served, while a request runs.</summary>
        public Control View { get; set; }

        public ChildVisualApplet Caller { get; private set; }
        public ChildVisualApplet Child { get; private set; }
        public bool IsOpen { get; private set; }
        public string Title { get; protected set; }
        public string ViewUrl { get { return PageUrl; } }

        public User CurrentUser
        {
            get { return m_user ?? (m_user = new User(User.SignedInEmployeeID)); }
        }

        protected abstract string PageUrl { get; }

        protected string PagePath { get { return "~/src"; } }

        /// <summary>Creates the applet a moniker names and sets its default values.</summary>
        public static ChildVisualApplet Create(string moniker)
        {
            Type type = FindType(moniker);
            if (type == null)
                return null;
            ChildVisualApplet applet = (ChildVisualApplet)Activator.CreateInstance(type);
            applet.SetDefaultValues();
            return applet;
        }

        public static Type FindType(string moniker)
        {
            string name = moniker;
            while (name.Contains("."))
            {
                name = name.Substring(0, name.LastIndexOf('.'));
                try
                {
                    Type type = Assembly.Load(name).GetType(moniker);
                    if (type != null)
                        return type;
                }
                catch (IOException)
                {
                }
            }
            return null;
        }

        /// <summary>Calls the public method of that name whose parameters take the arguments.</summary>
        public Result Invoke(string method, params object[] args)
        {
            foreach (MethodInfo candidate in GetType().GetMethods())
            {
                ParameterInfo[] parameters = candidate.GetParameters();
                if (candidate.Name != method || parameters.Length != args.Length)
                    continue;
                object[] values = new object[args.Length];
                bool fits = true;
                for (int i = 0; i < args.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    if (args[i] == null || type.IsInstanceOfType(args[i]))
                        values[i] = args[i];
                    else if (args[i] is string && typeof(IConvertible).IsAssignableFrom(type))
                        values[i] = Convert.ChangeType(args[i], type);
                    else
                        fits = false;
                }
                if (fits)
                    return (Result)candidate.Invoke(this, values);
            }
            return new Result(this, 0, ResultSeverity.Error, GetType().Name + " has no " + method + " for these arguments.");
        }

        /// <summary>Runs the initial load on the view's first request.</summary>
        public Result LoadView()
        {
            if (m_loaded)
                return Result.Success;
            m_loaded = true;
            return InitialLoad();
        }

        /// <summary>Finds the object and property a binding path ("CompListID.Property...") names.</summary>
        public bool ResolveBinding(string path, out object owner, out PropertyInfo property)
        {
            string[] parts = (path ?? "").Split('.');
            owner = CompList.GetByID(parts[0]);
            property = null;
            for (int i = 1; owner != null && i < parts.Length; i++)
            {
                property = owner.GetType().GetProperty(parts[i]);
                if (property == null)
                    return false;
                if (i < parts.Length - 1)
                    owner = property.GetValue(owner);
            }
            return owner != null && property != null;
        }

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        protected virtual void CleanUpStateSettings()
        {
            m_state.Clear();
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>What a closing window hands back to its caller.</summary>
        protected virtual object[] CloseValues()
        {
            return new object[0];
        }

        protected internal object NewComponent(string moniker, User user)
        {
            Type type = FindType(moniker);
            if (type == null)
                return null;
            object component = Activator.CreateInstance(type);
            Component business = component as Component;
            if (business != null)
                business.User = user;
            return component;
        }

        protected Result OpenModalWindow(string url, int width, int height, string title)
        {
            Title = title;
            IsOpen = true;
            if (Caller != null)
                Caller.Child = this;
            else if (HttpContext.Current != null)
                HttpContext.Current.Session[WindowKey] = this;
            return Result.Success;
        }

        protected Result CloseModalView(bool handBack)
        {
            Result result = Result.Success;
            CleanUpStateSettings();
            IsOpen = false;
            if (Caller != null)
            {
                Caller.Child = null;
                if (m_onClose != null)
                    result += m_onClose(handBack ? CloseValues() : new object[0]);
            }
            else if (HttpContext.Current != null)
            {
                HttpContext.Current.Session.Remove(WindowKey);
            }
            return result;
        }

        protected Result CallChildApplet(string moniker, EventDelegate onClose, params object[] args)
        {
            ChildVisualApplet child = Create(moniker);
            if (child == null)
                return new Result(this, 0, ResultSeverity.Error, "No applet " + moniker + ".");
            child.Caller = this;
            child.m_onClose = onClose;
            return child.Invoke("InitView", args);
        }

        /// <summary>The generic lookup over the table behind the control that raised the event.</summary>
        protected Result OpenGenericSearchWindow(EventDelegate onClose, bool isModal, bool isSingleSelect, string title = null)
        {
            return OpenLookup(RaisingBinding, onClose, title);
        }

        /// <summary>The generic lookup over the table behind a bound property; a pick sets it and reloads its component.</summary>
        protected Result SystemPopupSearch(string moniker, string path)
        {
            return OpenLookup(path, delegate(object[] args)
            {
                object owner;
                PropertyInfo property;
                if (args.Length == 0 || !ResolveBinding(path, out owner, out property))
                    return Result.Success;
                object value = ((GridState)args[0]).SelectedRows[0].Cells.GetByInternalColumnID(property.Name).Value;
                property.SetValue(owner, Convert.ChangeType(value, property.PropertyType));
                return ((Component)owner).LoadByKey();
            }, null);
        }

        private Result OpenLookup(string path, EventDelegate onClose, string title)
        {
            object owner;
            PropertyInfo property;
            if (!ResolveBinding(path, out owner, out property) || !(owner is Component))
                return new Result(this, 0, ResultSeverity.Error, "Nothing to look up for " + path + ".");
            string table = ((Component)owner).Table;
            return CallChildApplet("Welririx.Search.GenericSearchApplet", onClose, table, property.Name,
                Converter.CastToString(property.GetValue(owner)), title ?? table);
        }

        protected Control FindControl(string id)
        {
            return Welririx.UI.Web.Controls.Page.FindById(View, id);
        }

        protected string LoadLocalString(string id)
        {
            string text = NullDefault.StringDefault;
            ServerApplication.Strings.LoadLocalString(ref text, this, id);
            return text;
        }

        protected string LoadLocalString(string id, string[] args)
        {
            return string.Format(LoadLocalString(id), args);
        }

        protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
        {
            return Page.AddCommand(new CmdShowMessageBox(message, type));
        }

        protected bool ValidatePageControls()
        {
            return IsPostValid;
        }

        protected string GetDecoratedName(string id)
        {
            return id;
        }

        protected object GetControlValue(string name)
        {
            object value;
            ControlValues.TryGetValue(name, out value);
            return value;
        }

        protected object GetControlValueContaining(string part)
        {
            return GetControlValue(ControlValues.Keys.FirstOrDefault(k => k.Contains(part)) ?? part);
        }

        protected Result SetControlValue(string name, object value)
        {
            ControlValues[name] = value;
            return Page.AddCommand(new CmdSetControlValue(name, value));
        }

        protected Result SetControlValueContaining(string part, object value)
        {
            return SetControlValue(ControlValues.Keys.FirstOrDefault(k => k.Contains(part)) ?? part, value);
        }

        protected void SaveStateValue(string key, object value)
        {
            m_state[key] = value;
        }

        protected object GetStateValue(string key)
        {
            object value;
            m_state.TryGetValue(key, out value);
            return value;
        }

        protected void ClearStateValue(string key)
        {
            m_state.Remove(key);
        }
    }
}
