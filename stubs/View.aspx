<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<body>
<form runat="server"><w:UserControlContainer id="uccView" runat="server" /></form>
</body>
</html>
