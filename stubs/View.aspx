<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the maker's framework: the page that shows a user control view. --%>
<html>
<body>
<form runat="server"><w:UserControlContainer id="uccView" runat="server" /></form>
</body>
</html>
