<%@ Control Language="C#" %>
<w:Grid id="grLookup" runat="server" />
<w:NavigationBar id="navLookup" runat="server" Buttons="Close:Close" />
