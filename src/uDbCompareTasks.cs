/*
 * Task hooks for the connection tree: Save creates a connection named by Alias for the set user,
 * and Delete removes the connection whose id is ParentID along with all its descendants.
 */
using umbraco.BusinessLogic;
using umbraco.interfaces;

namespace Our.Umbraco.uDbCompare
{
    public class uDbCompareTasks : ITask
    {
        private int _userId;

        public string Alias { get; set; }

        public bool Delete()
        {
            return uDbCompareCMSNode.Delete(ParentID);
        }

        public int ParentID { get; set; }

        public bool Save()
        {
            uDbCompareCMSNode.MakeNew(_userId, Alias);
            return true;
        }

        public int TypeID { get; set; }

        public int UserId
        {
            set { _userId = value; }
        }
    }
}
