/*
 * Shows one named item compared field by field between the local Umbraco database and a remote
 * one. BindData reads the item kind and name from the query string and asks
 * uDbCompare.CompareDetails for a table of field, left and right rows. It builds three bound
 * columns once and binds the grid. During binding, DetailGridView_RowDataBound colours a side's
 * cell red where that side lacks the field; otherwise it colours the field-name cell green or
 * yellow according to uDbCompare.Compare. The back button returns to the index page for
 * uDbCompare.nodeId.
 */
using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using umbraco.uicontrols;

namespace Our.Umbraco.uDbCompare
{
    public class detail : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binds only on first load; postbacks keep the grid from view state, and Refresh
            // rebinds explicitly.
            if (!Page.IsPostBack) BindData();
        }

        protected void BackButton_Click(object sender, EventArgs e)
        {
            Response.Redirect(string.Format("index.aspx?id={0}", uDbCompare.nodeId));
        }

        protected void RefreshButton_Click(object sender, EventArgs e)
        {
            BindData();
        }

        private string currentConnectionString
        {
            // The local side always comes from the umbracoDbDSN app setting, and the remote side
            // from uDbCompare.RemoteConnectionString.
            get { return ConfigurationSettings.AppSettings["umbracoDbDSN"]; }
        }

        private void BindData()
        {
            // Enum.Parse throws if CompareItem is absent or not a member name, so the page needs a
            // valid value such as CompareItem=Macro.
            DbCompareItem compareItem = (DbCompareItem)Enum.Parse(typeof(DbCompareItem), Request.QueryString["CompareItem"]);
            string compareName = Request.QueryString["name"];

            CompareTypeLabel.Text = compareItem.ToString();
            // The name comes from the query string, so it is HTML-encoded before display.
            NameLabel.Text = HttpUtility.HtmlEncode(compareName);

            DataTable dt = uDbCompare.CompareDetails(compareItem, compareName, currentConnectionString, uDbCompare.RemoteConnectionString);

            // Columns are added only when none exist, so a Refresh rebind does not add a second
            // set; their order (field, left, right) fixes the cell indices used in RowDataBound.
            if (DetailGridView.Columns.Count == 0)
            {
                BoundField bfFieldName = new BoundField();
                bfFieldName.DataField = uDbCompare.fieldName;
                bfFieldName.HeaderText = uDbCompare.fieldName;
                DetailGridView.Columns.Add(bfFieldName);

                BoundField bfLeftServer = new BoundField();
                bfLeftServer.DataField = uDbCompare.left;
                bfLeftServer.HeaderText = uDbCompare.GetServerName(currentConnectionString, uDbCompare.left);
                DetailGridView.Columns.Add(bfLeftServer);

                BoundField bfRightServer = new BoundField();
                bfRightServer.DataField = uDbCompare.right;
                bfRightServer.HeaderText = uDbCompare.GetServerName(uDbCompare.RemoteConnectionString, uDbCompare.right);
                DetailGridView.Columns.Add(bfRightServer);
            }

            // Attached before DataBind so that every row passes through the colouring handler.
            DetailGridView.RowDataBound += new GridViewRowEventHandler(DetailGridView_RowDataBound);
            DetailGridView.DataSource = dt;
            DetailGridView.DataBind();
        }

        protected void DetailGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = e.Row.DataItem as DataRowView;
                if (drv != null)
                {
                    // The table must hold bool flags and string values in these columns, or the
                    // casts throw.
                    bool leftMissing = (bool)drv[uDbCompare.leftDataMissing];
                    bool rightMissing = (bool)drv[uDbCompare.rightDataMissing];

                    string fieldName = (string)drv[uDbCompare.fieldName];
                    string leftVal = (string)drv[uDbCompare.left];
                    string rightVal = (string)drv[uDbCompare.right];

                    // Left-missing takes priority: if both flags are set, only cell 1 turns red.
                    if(leftMissing)
                    {
                        SetCell(e.Row.Cells[1], DbCompareMatch.Missing);
                    }
                    else if (rightMissing)
                    {
                        SetCell(e.Row.Cells[2], DbCompareMatch.Missing);
                    }
                    else
                    {
                        // Only the field-name cell is coloured when both sides have data; Compare
                        // receives the field name along with both values.
                        if (uDbCompare.Compare(fieldName, leftVal, rightVal))
                            SetCell(e.Row.Cells[0], DbCompareMatch.Matching);
                        else
                            SetCell(e.Row.Cells[0], DbCompareMatch.NonMatching);
                    }
                }
            }
        }

        /// <summary>
        /// Green for a match, red for missing, yellow for a difference; any other value leaves the
        /// colour unchanged.
        /// </summary>
        private void SetCell(TableCell cell, DbCompareMatch match)
        {
            switch (match)
            {
                case DbCompareMatch.Matching:
                    cell.BackColor = Color.Green;
                    break;
                case DbCompareMatch.Missing:
                    cell.BackColor = Color.Red;
                    break;
                case DbCompareMatch.NonMatching:
                    cell.BackColor = Color.Yellow;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fields for the server controls that are declared in the page markup with the same IDs.
        /// </summary>
        protected UmbracoPanel umbPanelIndex;
        protected Pane PaneDBComapre;
        protected Panel DBComparePanel;
        protected Button BackButton;
        protected Button RefreshButton;
        protected Label CompareTypeLabel;
        protected Label NameLabel;
        protected GridView DetailGridView;
        protected Repeater ChildrenRepeater;
    }
}
