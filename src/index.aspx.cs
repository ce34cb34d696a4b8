/*
 * Edits and runs comparisons for one saved remote connection, the node whose id is
 * uDbCompare.nodeId. On the first load it fills the three text boxes from that node and fills the
 * three drop-downs with enum names. Save writes the boxes back to the node. Compare reads the
 * connection string back from the node, checks both connection strings, and binds the table from
 * uDbCompare.Compare to the grid. As each row binds, RowDataBound links the name cell to the
 * detail page and colours the left and right cells, using the compareItem field that Compare set
 * earlier in the same request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Our.Umbraco.uDbCompare
{
    public class index : System.Web.UI.Page
    {
        /// <summary>
        /// Set in CompareButton_Click just before DataBind, which raises RowDataBound in that
        /// request. A new page object serves each request, so the value is not kept for a later
        /// postback.
        /// </summary>
        private DbCompareItem compareItem;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so a postback keeps the user's typed text and
            // drop-down choices instead of reloading them from the node.
            if (!Page.IsPostBack)
            {
                ConnectionNameTextBox.Text = uDbCompareCMSNode.GetConnectionName(uDbCompare.nodeId);
                ConnectionStringTextBox.Text = uDbCompareCMSNode.GetConnectionString(uDbCompare.nodeId);
                HrefTextBox.Text = uDbCompareCMSNode.GetHref(uDbCompare.nodeId);

                // Enum.GetNames lists the names in order of their underlying values. The Compare
                // handler parses the selected name back with Enum.Parse, so the list items must be
                // exactly these names.
                CompareItemDropDownList.DataSource = Enum.GetNames(typeof(DbCompareItem));
                CompareOptionsDropDownList.DataSource = Enum.GetNames(typeof(DbCompareOptions));
                CompareLevelDropDownList.DataSource = Enum.GetNames(typeof(DbCompareLevel));
                // Setting DataSource alone fills nothing; each list gets its items only when
                // DataBind runs.
                CompareItemDropDownList.DataBind();
                CompareOptionsDropDownList.DataBind();
                CompareLevelDropDownList.DataBind();
            }
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            // The three values are written separately to the same node. Compare reads only the
            // saved connection string back, so a change takes effect only after Save.
            uDbCompareCMSNode.SaveConnectionName(uDbCompare.nodeId, ConnectionNameTextBox.Text);
            uDbCompareCMSNode.SaveConnectionString(uDbCompare.nodeId, ConnectionStringTextBox.Text);
            uDbCompareCMSNode.SaveHref(uDbCompare.nodeId, HrefTextBox.Text);
        }

        /// <summary>
        /// Compares against the saved connection string; an invalid local or remote connection
        /// string is reported in the label and no compare runs.
        /// </summary>
        protected void CompareButton_Click(object sender, EventArgs e)
        {
            // Reads the stored value, not ConnectionStringTextBox.Text, so an edit that was not
            // saved is ignored.
            uDbCompare.RemoteConnectionString = uDbCompareCMSNode.GetConnectionString(uDbCompare.nodeId);

            // Hidden before the checks so that an early return renders no grid at all.
            CompareGridView.Visible = false;
            // The argument picks the side: false checks the local connection string and true
            // checks the remote one, which was just set above.
            if (!uDbCompare.IsValidDbConnection(false))
            {
                MessageLabel.Text = "The local connection string (umbracoDbDSN) needs a server and a database.";
                return;
            }
            if (!uDbCompare.IsValidDbConnection(true))
            {
                MessageLabel.Text = "The remote connection string needs a server and a database.";
                return;
            }
            MessageLabel.Text = string.Empty;

            // Enum.Parse throws on a name that is not defined. The lists hold only the names bound
            // on the first load.
            compareItem = (DbCompareItem)Enum.Parse(typeof(DbCompareItem), CompareItemDropDownList.SelectedValue);
            DbCompareOptions compareOptions = (DbCompareOptions)Enum.Parse(typeof(DbCompareOptions), CompareOptionsDropDownList.SelectedValue);
            DbCompareLevel compareLevel = (DbCompareLevel)Enum.Parse(typeof(DbCompareLevel), CompareLevelDropDownList.SelectedValue);

            DataTable dt = uDbCompare.Compare(compareItem, compareOptions, compareLevel, uDbCompare.CurrentConnectionString, uDbCompare.RemoteConnectionString);

            // One column per table column, in order, as GetCellFromColumnName expects; Mono's
            // auto-generated columns leave out the DbCompareMatch columns.
            CompareGridView.Columns.Clear();
            // When Compare returns null, no columns are added and the grid binds to null, so it
            // shows no rows.
            if (dt != null)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    BoundField bfColumn = new BoundField();
                    bfColumn.DataField = column.ColumnName;
                    bfColumn.HeaderText = column.ColumnName;
                    CompareGridView.Columns.Add(bfColumn);
                }
            }

            CompareGridView.Visible = true;
            CompareGridView.DataSource = dt;
            CompareGridView.DataBind();
        }

        protected void CompareGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = e.Row.DataItem as DataRowView;
                string name = (string)drv[uDbCompare.fieldName];
                TableCell nameCell = uDbCompareUI.GetCellFromColumnName(e.Row, uDbCompare.fieldName);
                // The name is URL-encoded so that characters such as & or < survive in the query
                // string of the detail link.
                uDbCompareUI.SetLinkCell(nameCell, nameCell.Text, string.Format("detail.aspx?id={0}&CompareItem={1}&name={2}", uDbCompare.nodeId, compareItem, HttpUtility.UrlEncode(name)));

                // The match-only table (packages) holds the matches in the left and right columns.
                if (drv.Row.Table.Columns.Contains(uDbCompare.leftMatch))
                {
                    // "as string" turns a DBNull link into null, and SetCompareCell then adds no
                    // link.
                    SetCompareCell(e.Row, uDbCompare.left, (DbCompareMatch)drv[uDbCompare.leftMatch], drv[uDbCompare.leftLink] as string);
                    SetCompareCell(e.Row, uDbCompare.right, (DbCompareMatch)drv[uDbCompare.rightMatch], drv[uDbCompare.rightLink] as string);
                }
                else
                {
                    // In the other tables, the left and right columns hold the DbCompareMatch
                    // values themselves, so the cells are only coloured.
                    uDbCompareUI.SetCellColour(uDbCompareUI.GetCellFromColumnName(e.Row, uDbCompare.left), (DbCompareMatch)drv[uDbCompare.left]);
                    uDbCompareUI.SetCellColour(uDbCompareUI.GetCellFromColumnName(e.Row, uDbCompare.right), (DbCompareMatch)drv[uDbCompare.right]);
                }
            }
        }

        /// <summary>
        /// Colours the cell first and then turns its current text into a link. A null or empty url
        /// leaves the cell as coloured text.
        /// </summary>
        private void SetCompareCell(GridViewRow row, string columnName, DbCompareMatch match, string url)
        {
            TableCell cell = uDbCompareUI.GetCellFromColumnName(row, columnName);
            uDbCompareUI.SetCellColour(cell, match);
            if (!string.IsNullOrEmpty(url))
                uDbCompareUI.SetLinkCell(cell, cell.Text, url);
        }

        /// <summary>
        /// ASP.NET fills these fields at run time from the controls in the page markup whose IDs
        /// match the field names.
        /// </summary>
        protected TextBox ConnectionNameTextBox;
        protected TextBox ConnectionStringTextBox;
        protected TextBox HrefTextBox;
        protected DropDownList CompareItemDropDownList;
        protected DropDownList CompareOptionsDropDownList;
        protected DropDownList CompareLevelDropDownList;
        protected Button SaveButton;
        protected Button CompareButton;
        protected Label MessageLabel;
        protected GridView CompareGridView;
    }
}
