<%@ Page Language="C#" AutoEventWireup="true" Inherits="PrilaNor.BISuit.Portal.Data.svcSchedulerProvider" %>
