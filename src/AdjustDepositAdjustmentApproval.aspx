<%@ Page Language="C#" Inherits="Welririx.Billing.AdjustDepositAdjustmentApproval" %>
<html>
<head><title>Adjustment Approval Submission</title></head>
<body>
<form runat="server">
<w:GroupArea id="GroupArea1" runat="server" GroupingText="Adjustment Approval Submission">
<w:Label id="lblDescription" runat="server" /><br />
<w:HTMLComments id="HTMLComments" runat="server" Binding="DepositAdjustmentApproval.DepositAdjustment.Comments.Text" Rows="4" Columns="60" />
</w:GroupArea>
<w:NavigationBar id="NavigationBar1" runat="server" Buttons="Submit:OnAdjustmentApprovalSubmitClick" />
</form>
</body>
</html>
