extern alias main;
using System.Linq;
using main::Our.Umbraco.uDbCompare;
using main::umbraco.cms.businesslogic;
using Xunit;

namespace uDbCompareTests
{
    public class ConnectionTests
    {
        [Fact]
        public void SaveListsTheConnectionAndDeleteRemovesItWithItsChildren()
        {
            uDbCompareTasks create = new uDbCompareTasks();
            create.Alias = "Staging";
            create.UserId = 0;
            Assert.True(create.Save());

            // The node store is static for the whole process, so Single would throw if another
            // test had also made a node named "Staging".
            CMSNode connection = uDbCompareCMSNode.GetAllNodes().Single(x => x.Text == "Staging");
            Assert.Equal("Staging", connection.Text);
            Assert.Equal(string.Empty, uDbCompareCMSNode.GetConnectionString(connection.Id));
            Assert.Equal("http://", uDbCompareCMSNode.GetHref(connection.Id));

            uDbCompareCMSNode.SaveConnectionName(connection.Id, "Live");
            uDbCompareCMSNode.SaveConnectionString(connection.Id, "server=db;database=live");
            uDbCompareCMSNode.SaveHref(connection.Id, "http://live.example");
            Assert.Equal("Live", uDbCompareCMSNode.GetConnectionName(connection.Id));
            Assert.Equal("server=db;database=live", uDbCompareCMSNode.GetConnectionString(connection.Id));
            Assert.Equal("http://live.example", uDbCompareCMSNode.GetHref(connection.Id));

            int[] children = connection.GetDescendants().Cast<CMSNode>().Select(x => x.Id).ToArray();
            Assert.Equal(2, children.Length);

            uDbCompareTasks delete = new uDbCompareTasks();
            // ParentID names the connection node itself, which is the node Delete removes.
            delete.ParentID = connection.Id;
            Assert.True(delete.Delete());
            Assert.DoesNotContain(uDbCompareCMSNode.GetAllNodes(), x => x.Id == connection.Id);
            // Checks that none of the two child ids remain among the nodes of that object type
            // after the delete.
            Assert.Empty(CMSNode.getAllUniqueNodeIdsFromObjectType(new System.Guid("{CB0A3562-E53D-4847-AEC3-72EB7789A398}")).Intersect(children));
        }

        [Fact]
        public void DeleteWithoutParentDeletesNothing()
        {
            uDbCompareTasks delete = new uDbCompareTasks();
            delete.ParentID = 0;
            // A ParentID of 0 names no connection, and Delete reports false.
            Assert.False(delete.Delete());
        }
    }
}
