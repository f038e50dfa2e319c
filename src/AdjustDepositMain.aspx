<%@ Page Language="C#" Inherits="Welririx.Billing.AdjustDepositMain" %>
<html>
<head><title>Deposit Adjustment</title></head>
<body>
<form runat="server">
<w:GroupArea id="GroupArea1" runat="server" GroupingText="Deposit Adjustment">
<table>
<tr><td>Account</td><td><w:EditBox id="ebAccountNumber" runat="server" Binding="DepositAdjustment.Account.AccountNumber" ReadOnly="true" /></td></tr>
<tr><td>Transaction</td><td><w:EditBox id="ebTransaction" runat="server" Binding="DepositAdjustment.DepositAdjustmentKey" ReadOnly="true" /></td></tr>
<tr><td>Date</td><td><w:EditBox id="ebAdjustmentDateTime" runat="server" Binding="DepositAdjustment.AdjustmentDateTime" ReadOnly="true" /></td></tr>
<tr><td>Bill type</td><td><w:EditBox id="ebBillType" runat="server" Binding="DepositAdjustment.BillType.BillType" Changed="OnBillTypeChange" Popup="OnBillTypePopupSelect" />
    <w:EditBox id="ebBillTypeDescription" runat="server" Binding="DepositAdjustment.BillType.Description" ReadOnly="true" /></td></tr>
<tr><td>Adjustment type</td><td><w:EditBox id="ebAdjustmentType" runat="server" Binding="DepositAdjustment.AdjustmentTypeSetup.Code" Changed="OnAdjustmentTypeChange" Popup="OnAdjustmentTypePopupSelect" />
    <w:EditBox id="ebAdjustmentDesc" runat="server" Binding="DepositAdjustment.AdjustmentTypeSetup.Description" ReadOnly="true" /></td></tr>
<tr><td>Amount</td><td><w:EditBox id="ebAmount" runat="server" Binding="DepositAdjustment.Amount" Changed="OnChangeAmount" /></td></tr>
<tr><td>Reason</td><td><w:EditBox id="ebReason" runat="server" Binding="DepositAdjustment.Reason.Code" Changed="OnReasonChange" Popup="OnClickReasonPopup" />
    <w:EditBox id="ebReasonDesc" runat="server" Binding="DepositAdjustment.Reason.Description" ReadOnly="true" /></td></tr>
<tr><td>Priority</td><td><w:EditBox id="ebPriority" runat="server" Binding="DepositAdjustment.Priority.Code" Changed="OnPriorityChange" Popup="OnClickPriorityPopup" />
    <w:EditBox id="ebPriorityDesc" runat="server" Binding="DepositAdjustment.Priority.Description" ReadOnly="true" /></td></tr>
<tr><td>Adjusted by</td><td><w:EditBox id="ebAdjustedBy" runat="server" Binding="DepositAdjustment.AdjustedBy.EmployeeID" Changed="OnAdjustedByChange" />
    <w:EditBox id="ebAdjustedByName" runat="server" Binding="DepositAdjustment.AdjustedBy.Name" ReadOnly="true" /></td></tr>
</table>
</w:GroupArea>
<w:GroupArea id="GroupArea2" runat="server" GroupingText="Comments">
<w:TextTemplate id="ttCommentsLink" runat="server" Text="Comments" Container="uccComments" Src="AdjustDepositComments.ascx" />
<w:UserControlContainer id="uccComments" runat="server" Src="AdjustDepositBlank.ascx" />
</w:GroupArea>
<w:NavigationBar id="navBar" runat="server" Buttons="Adjust:OnAdjustDepositClick,Clear:OnClearAdjustDepositClick" />
</form>
</body>
</html>
