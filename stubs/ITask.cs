// Stand-in for the CMS's task interface (umbraco.interfaces.ITask), through which the CMS's tree
// creates and deletes items. Only the members that the plug-in implements are present.
namespace umbraco.interfaces
{
    public interface ITask
    {
        string Alias { get; set; }
        int ParentID { get; set; }
        int TypeID { get; set; }
        int UserId { set; }
        bool Save();
        bool Delete();
    }
}
