<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="PrilaNor.BISuit.Portal.Data.svcPackageProvider" %>
