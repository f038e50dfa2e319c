<%@ Control Language="C#" %>
<w:Grid id="grLineItems" runat="server">
  <w:GridColumn runat="server" CommonID="LineItemSetup.Code" />
  <w:GridColumn runat="server" CommonID="LineItemSetup.Description" />
  <w:GridColumn runat="server" CommonID="LineItemSetup.Designation" />
</w:Grid>
<w:NavigationBar id="navBar" runat="server" Buttons="Close:Close" />
