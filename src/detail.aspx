<%@ Page Language="C#" AutoEventWireup="true" Inherits="Our.Umbraco.uDbCompare.detail" %>
<%@ Register TagPrefix="umb" Namespace="umbraco.uicontrols" Assembly="uDbCompare" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Database compare: detail</title>
</head>
<body>
    <form id="DetailForm" runat="server">
    <umb:UmbracoPanel ID="umbPanelIndex" runat="server">
        <umb:Pane ID="PaneDBComapre" runat="server">
        <asp:Panel ID="DBComparePanel" runat="server">
            <asp:Button ID="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
            <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
            <p><asp:Label ID="CompareTypeLabel" runat="server" />: <asp:Label ID="NameLabel" runat="server" /></p>
            <asp:GridView ID="DetailGridView" runat="server" AutoGenerateColumns="false" />
            <asp:Repeater ID="ChildrenRepeater" runat="server" />
        </asp:Panel>
        </umb:Pane>
    </umb:UmbracoPanel>
    </form>
</body>
</html>
