<%@ Control Language="C#" Inherits="Welririx.Billing.AdjustDepositBlank" %>
<w:GroupArea id="gaBlank" runat="server" />
