<%@ Application Inherits="CylaZo.Web.WebApiApplication" Language="C#" %>
