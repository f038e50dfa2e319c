<%@ Control Language="C#" Inherits="Welririx.Billing.AdjustDepositAdjustmentTypePopup" %>
<w:SearchGridLayout id="SearchGridLayout1" runat="server">
Code <w:EditBox id="ebCode" runat="server" CommonID="LineItemSetup.Code" />
Description <w:EditBox id="ebDescription" runat="server" CommonID="LineItemSetup.Description" />
Designation <w:DropDownBox id="ddDesignation" runat="server">
  <w:DropDownItem id="dropDownItem1" runat="server" Text="All" />
  <w:DropDownItem runat="server" Text="None" />
  <w:DropDownItem runat="server" Text="CR" />
  <w:DropDownItem runat="server" Text="DR" />
</w:DropDownBox>
<w:CheckBox id="ckEffectiveOnly" runat="server" Text="Effective only" Checked="true" />
<w:NavigationBar id="navSearch" runat="server" Buttons="Search:PerformSearch,Close:Close" />
<w:Grid id="grAdjTypes" runat="server">
  <w:GridColumn runat="server" CommonID="LineItemSetup.Code" />
  <w:GridColumn runat="server" CommonID="LineItemSetup.Description" />
  <w:GridColumn runat="server" CommonID="LineItemSetup.Designation" />
  <w:GridColumn runat="server" CommonID="LineItemSetup.EffectiveDate" />
  <w:GridColumn runat="server" CommonID="LineItemSetup.ExpireDate" />
  <w:GridColumn id="gcIsTaxable" runat="server" CommonID="LineItemSetup.IsTaxable" />
  <w:GridColumn id="gcPayOrder" runat="server" CommonID="LineItemSetup.PayOrder" />
  <w:GridColumn id="gcLineItemSetupKey" runat="server" CommonID="LineItemSetup.LineItemSetupKey" />
</w:Grid>
</w:SearchGridLayout>
