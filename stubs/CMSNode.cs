// Stand-in for the CMS's node (umbraco.cms.businesslogic.CMSNode), which the CMS keeps in its own
// database: here the nodes are kept in memory for the life of the process. Only the members that
// the plug-in calls are present.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace umbraco.cms.businesslogic
{
    public class CMSNode
    {
        private class Record
        {
            public int Id;
            public int ParentId;
            public int Level;
            public Guid ObjectType;
            public string Text;
        }

        private static readonly List<Record> records = new List<Record>();
        private static int lastId;

        private Record record;

        protected CMSNode()
        {
        }

        public CMSNode(int id)
        {
            lock (records)
            {
                record = records.FirstOrDefault(x => x.Id == id);
            }
            if (record == null)
                throw new ArgumentException(string.Format("No node exists with id '{0}'", id));
        }

        public int Id
        {
            get { return record.Id; }
        }

        public string Text
        {
            get { return record.Text; }
            set { record.Text = value; }
        }

        public int Level
        {
            get { return record.Level; }
        }

        /// <summary>
        /// Every node below this one, in the order they were made.
        /// </summary>
        public IEnumerable GetDescendants()
        {
            List<CMSNode> descendants = new List<CMSNode>();
            lock (records)
            {
                HashSet<int> ids = new HashSet<int>() { Id };
                foreach (Record r in records)
                {
                    if (ids.Contains(r.ParentId))
                    {
                        ids.Add(r.Id);
                        descendants.Add(new CMSNode(r.Id));
                    }
                }
            }
            return descendants;
        }

        public void delete()
        {
            lock (records)
            {
                records.Remove(record);
            }
        }

        /// <summary>
        /// In this stub, userId and uniqueId are ignored. The CMS's MakeNew stores them with the
        /// new node.
        /// </summary>
        public static CMSNode MakeNew(int parentId, Guid objectType, int userId, int level, string text, Guid uniqueId)
        {
            Record r = new Record() { ParentId = parentId, ObjectType = objectType, Level = level, Text = text };
            lock (records)
            {
                r.Id = ++lastId;
                records.Add(r);
            }
            return new CMSNode(r.Id);
        }

        public static int[] getAllUniqueNodeIdsFromObjectType(Guid objectType)
        {
            lock (records)
            {
                return records.Where(x => x.ObjectType == objectType).Select(x => x.Id).ToArray();
            }
        }
    }
}
