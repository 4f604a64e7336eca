<%@ Application Language="C#" Inherits="WebService.WebApiApplication" %>
