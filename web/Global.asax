<%@ Application Language="C#" Inherits="PrilaNor.BISuit.Portal.Global" %>
