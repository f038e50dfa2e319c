<%@ Control Language="C#" %>
<w:Grid id="grBillTypes" runat="server">
  <w:GridColumn runat="server" CommonID="BillType.BillType" />
  <w:GridColumn runat="server" CommonID="BillType.Description" />
</w:Grid>
<w:NavigationBar id="navBar" runat="server" Buttons="Close:Close" />
