<%@ Application Codebehind="Global.asax.cs" Inherits="NgAspCrm.Web.MvcApplication" Language="C#" %>
