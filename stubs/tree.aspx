<%-- Stand-in for the CMS's connections tree and its create and delete dialogs: lists the
     connection nodes, and creates and deletes them through uDbCompareTasks as the CMS calls an
     ITask. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="Our.Umbraco.uDbCompare" %>
<%@ Import Namespace="umbraco.cms.businesslogic" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        int parentId;
        uDbCompareTasks task = new uDbCompareTasks();
        if (!string.IsNullOrEmpty(Request.QueryString["create"]))
        {
            task.Alias = Request.QueryString["create"];
            task.UserId = 0;
            task.Save();
            Response.Redirect("tree.aspx");
        }
        else if (int.TryParse(Request.QueryString["delete"], out parentId))
        {
            task.ParentID = parentId;
            task.Delete();
            Response.Redirect("tree.aspx");
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Database compare: connections</title></head>
<body>
    <h1>Connections</h1>
    <ul>
    <% foreach (CMSNode node in uDbCompareCMSNode.GetAllNodes()) { %>
        <li><a href="../src/index.aspx?id=<%= node.Id %>"><%= HttpUtility.HtmlEncode(node.Text) %></a>
            (<a href="tree.aspx?delete=<%= node.Id %>">delete</a>)</li>
    <% } %>
    </ul>
    <form method="get" action="tree.aspx">
        Name: <input name="create" /> <input type="submit" value="Create" />
    </form>
</body>
</html>
