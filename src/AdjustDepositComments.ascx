<%@ Control Language="C#" Inherits="Welririx.Billing.AdjustDepositComments" %>
<w:HTMLComments id="HTMLComments" runat="server" Binding="DepositAdjustment.Comments.Text" Rows="4" Columns="60" />
<w:HTMLComments id="Htmlcomments1" runat="server" Visible="false" />
