/*
 * Stores each remote-database connection as a small tree of Umbraco CMSNodes under one fixed
 * object-type Guid. A level-1 node holds the connection name, and its level-2 children hold the
 * connection string and an href. The children are told apart only by their text: one starting with
 * "http" is the href, and any other is the connection string. MakeNew creates all three nodes, the
 * Save methods update the matching child or create a missing one, GetAllNodes lists the level-1
 * nodes, and Delete removes descendants before the parent.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using umbraco.cms.businesslogic;

namespace Our.Umbraco.uDbCompare
{
    public class uDbCompareCMSNode : CMSNode
    {
        private enum ChildNodeType { ConnectionString, Href }

        /// <summary>
        /// Every node of this feature is created and queried with this object type; do not change
        /// it, or existing nodes are no longer found.
        /// </summary>
        private static Guid objectType = new Guid("{CB0A3562-E53D-4847-AEC3-72EB7789A398}");

        public static bool Delete(int nodeId)
        {
            // A non-positive id returns false and deletes nothing; children go first so that the
            // parent is removed last.
            if (nodeId > 0)
            {
                CMSNode node = new CMSNode(nodeId);
                if (node != null)
                {
                    foreach (CMSNode child in node.GetDescendants())
                    {
                        child.delete();
                    }
                    node.delete();
                    return true;
                }
            }
            return false;      
        }

        public static CMSNode MakeNew(int userId, string text)
        {
            // Parent -1 and level 1 make a top-level connection, the only level GetAllNodes
            // returns.
            return MakeNew(-1, userId, 1, text);
        }

        public static CMSNode MakeNew(int parentId, int userId, int level, string text)
        {
            CMSNode connection = MakeNew(parentId, objectType, userId, level, text, Guid.NewGuid());
            MakeNew(connection.Id, objectType, userId, level + 1, string.Empty, Guid.NewGuid());
            MakeNew(connection.Id, objectType, userId, level + 1, "http://", Guid.NewGuid());
            
            return connection;
        }

        public static string GetConnectionName(int nodeId)
        {
            CMSNode connection = new CMSNode(nodeId);
            return connection.Text;
        }

        public static string GetConnectionString(int nodeId)
        {
            // Returns an empty string when no matching child exists or the id is not positive.
            CMSNode connectionStringNode = GetChildNode(nodeId, ChildNodeType.ConnectionString);
            if(connectionStringNode != null)
                return connectionStringNode.Text;
            return string.Empty;
        }

        public static string GetHref(int nodeId)
        {
            CMSNode hrefNode = GetChildNode(nodeId, ChildNodeType.Href);
            if(hrefNode != null)
                return hrefNode.Text;
            return string.Empty;
        }

        /// <summary>
        /// Walks descendants in order and returns the first one whose text matches the requested
        /// prefix rule; an id of zero or below yields null.
        /// </summary>
        private static CMSNode GetChildNode(int nodeId, ChildNodeType nodeType)
        {
            if (nodeId > 0)
            {
                CMSNode node = new CMSNode(nodeId);
                foreach (object child in node.GetDescendants())
                {
                    CMSNode childNode = child as CMSNode;
                    if (childNode != null)
                    {
                        switch (nodeType)
                        {
                            case ChildNodeType.ConnectionString:
                                if (!childNode.Text.StartsWith("http")) return childNode;
                                break;
                            case ChildNodeType.Href:
                                if (childNode.Text.StartsWith("http")) return childNode;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return null;
        }

        public static void SaveConnectionName(int nodeId, string connectionName)
        {
            CMSNode connection = new CMSNode(nodeId);
            connection.Text = connectionName;
        }

        public static void SaveConnectionString(int nodeId, string connectionString)
        {
            bool nodeSaved = false;
            if (nodeId > 0)
            {
                CMSNode connectionStringNode = GetChildNode(nodeId, ChildNodeType.ConnectionString);
                if (connectionStringNode != null)
                {
                    connectionStringNode.Text = connectionString;
                    nodeSaved = true;
                }
                if (!nodeSaved)
                {
                    CMSNode.MakeNew(nodeId, objectType, 0, 2, connectionString, Guid.NewGuid());
                }
            }
        }

        public static void SaveHref(int nodeId, string href)
        {
            bool nodeSaved = false;
            if (nodeId > 0)
            {
                CMSNode hrefNode = GetChildNode(nodeId, ChildNodeType.Href);
                if (hrefNode != null)
                {
                    hrefNode.Text = href;
                    nodeSaved = true;
                }
                if (!nodeSaved)
                {
                    CMSNode.MakeNew(nodeId, objectType, 0, 2, href, Guid.NewGuid());
                }
            }
        }

        public static List<CMSNode> GetAllNodes()
        {
            List<CMSNode> nodes = new List<CMSNode>();
            foreach (var nodeId in CMSNode.getAllUniqueNodeIdsFromObjectType(objectType))
            {
                CMSNode node = new CMSNode(nodeId);
                // Children share the object type, so only level-1 nodes are kept as connections.
                if (node.Level == 1)
                    nodes.Add(node);
            }
            return nodes;
        }
    }
}
