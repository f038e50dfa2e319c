<%@ Control Language="C#" %>
<%-- Stand-in for the maker's framework: the generic lookup's view. --%>
<w:Grid id="grLookup" runat="server" />
<w:NavigationBar id="navLookup" runat="server" Buttons="Close:Close" />
