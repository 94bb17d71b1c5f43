<%@ Page Language="C#" AutoEventWireup="true" Inherits="PrilaNor.BISuit.Portal.Default" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <meta id="i18n_pagename" runat="server" name="i18n-pagename" content="login" />
    <title>BI Suite</title>
</head>
<body>
    <form method="post" action="Data/svcLoginProvider.aspx?method=ValidateUserLoginInfo">
        <p>Domain account: <span id="currentDomainName" runat="server"></span></p>
        <input type="hidden" id="CurrDomainUserName" runat="server" />
        <p><label>User <input type="text" id="UserName" runat="server" /></label></p>
        <p><label>Password <input type="password" name="Password" /></label></p>
        <p>
            <button type="submit" name="LoginMode" value="user">Sign in</button>
            <button type="submit" id="btnDomainUser" runat="server" name="LoginMode" value="domain">Sign in with the domain account</button>
        </p>
    </form>
</body>
</html>
