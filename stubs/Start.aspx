<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.StartPage" %>
<%-- Stand-in for the maker's framework: the start page. --%>
