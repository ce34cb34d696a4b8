namespace Our.Umbraco.uDbCompare
{
    public partial class macro
    {
        protected global::umbraco.uicontrols.UmbracoPanel umbPanelIndex;

        protected global::umbraco.uicontrols.Pane PaneDBComapre;

        protected global::System.Web.UI.WebControls.Panel DBComparePanel;

        protected global::System.Web.UI.WebControls.Label CompareTypeLabel;

        protected global::System.Web.UI.WebControls.Label NameLabel;

        protected global::System.Web.UI.WebControls.GridView DetailGridView;

        protected global::System.Web.UI.WebControls.Repeater ChildrenRepeater;
    }
}
