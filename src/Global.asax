<%@ Application Codebehind="Global.asax.cs" Inherits="EADprojectLanvetro.MvcApplication" Language="C#" %>
