<%@ Page Language="C#" AutoEventWireup="true" Inherits="Our.Umbraco.uDbCompare.index" %>
<%@ Register TagPrefix="umb" Namespace="umbraco.uicontrols" Assembly="uDbCompare" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Database compare</title>
</head>
<body>
    <form id="IndexForm" runat="server">
    <umb:UmbracoPanel ID="umbPanelIndex" runat="server">
        <umb:Pane ID="PaneConnection" runat="server">
            <p>Name: <asp:TextBox ID="ConnectionNameTextBox" runat="server" /></p>
            <p>Connection string: <asp:TextBox ID="ConnectionStringTextBox" runat="server" Columns="60" /></p>
            <p>Href: <asp:TextBox ID="HrefTextBox" runat="server" Columns="60" /></p>
            <asp:Button ID="SaveButton" runat="server" Text="Save" OnClick="SaveButton_Click" />
        </umb:Pane>
        <umb:Pane ID="PaneDBComapre" runat="server">
            <asp:DropDownList ID="CompareItemDropDownList" runat="server" />
            <asp:DropDownList ID="CompareOptionsDropDownList" runat="server" />
            <asp:DropDownList ID="CompareLevelDropDownList" runat="server" />
            <asp:Button ID="CompareButton" runat="server" Text="Compare" OnClick="CompareButton_Click" />
            <p><asp:Label ID="MessageLabel" runat="server" /></p>
            <asp:GridView ID="CompareGridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="CompareGridView_RowDataBound" />
        </umb:Pane>
    </umb:UmbracoPanel>
    </form>
</body>
</html>
