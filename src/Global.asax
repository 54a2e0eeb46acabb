<%@ Application Codebehind="Global.asax.cs" Inherits="HmiApplication.DataService.MvcApplication" Language="C#" %>
