// Stand-in for the CMS's back-office panels (umbraco.uicontrols): plain Web Forms panels.
using System.Web.UI.WebControls;

namespace umbraco.uicontrols
{
    public class UmbracoPanel : Panel
    {
    }

    public class Pane : Panel
    {
    }
}
