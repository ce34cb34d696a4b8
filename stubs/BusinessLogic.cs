// Stand-in for the CMS's namespace umbraco.BusinessLogic: the plug-in names it and calls nothing
// of it.
namespace umbraco.BusinessLogic
{
}
