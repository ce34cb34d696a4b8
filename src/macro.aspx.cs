/*
 * Shows a row-by-row comparison of one named item between the database in the "umbracoDbDSN" app
 * setting and a remote database. The item type and name come from the query string. On first load,
 * BindData gets a DataTable from uDbCompare.CompareDetails, adds three columns and binds the grid.
 * DetailGridView_RowDataBound then colors one cell per data row through SetCell. That handler
 * finds cells by position, so it depends on the column order BindData sets up.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using System.Drawing;

namespace Our.Umbraco.uDbCompare
{
    public partial class macro : System.Web.UI.Page
    {
        private string currentConnectionString
        {
            get
            {
                return ConfigurationSettings.AppSettings["umbracoDbDSN"];
            }
        }

        private string remoteConnectionString
        {
            get
            {
                try
                {
                    // Any exception while reading the remote string is replaced by a generic one,
                    // which drops the original error; this includes calling ToString on a null
                    // value.
                    return uDbCompare.RemoteConnectionString.ToString();
                }
                catch (Exception)
                {
                    throw new Exception("Session not present");
                }
            } 
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binds only on the first request; on postbacks the grid is not rebuilt here.
            if (!this.Page.IsPostBack)
                BindData();
        }

        private void BindData()
        {
            // Enum.Parse throws if CompareItem is absent or does not name a DbCompareItem member.
            // It also accepts numeric strings.
            DbCompareItem compareItem = (DbCompareItem)Enum.Parse(typeof(DbCompareItem), Request.QueryString["CompareItem"]);
            string compareName = Request.QueryString["name"];

            CompareTypeLabel.Text = compareItem.ToString();

            // The name comes from the query string, so it is HTML-encoded before display.
            NameLabel.Text = HttpUtility.HtmlEncode(compareName);

            DataTable dt = uDbCompare.CompareDetails(compareItem, compareName, currentConnectionString, remoteConnectionString);

            // Columns are added only when none exist, so a rebind does not duplicate them. Their
            // order fixes the cell indexes: 0 is the field name, 1 is the left server and 2 is the
            // right server.
            if (DetailGridView.Columns.Count == 0)
            {
                //SetUp columns with correct posisions and headers
                BoundField bfFieldName = new BoundField();
                bfFieldName.DataField = uDbCompare.fieldName;
                bfFieldName.HeaderText = uDbCompare.fieldName;
                DetailGridView.Columns.Add(bfFieldName);

                BoundField bfLeftServer = new BoundField();
                bfLeftServer.DataField = uDbCompare.left;
                // Each header shows a server name taken from that side's connection string, not
                // the data field name.
                bfLeftServer.HeaderText = uDbCompare.GetServerName(currentConnectionString, uDbCompare.left);
                DetailGridView.Columns.Add(bfLeftServer);

                BoundField bfRightServer = new BoundField();
                bfRightServer.DataField = uDbCompare.right;
                bfRightServer.HeaderText = uDbCompare.GetServerName(remoteConnectionString, uDbCompare.right);
                DetailGridView.Columns.Add(bfRightServer);

            }

            //bind gridview
            DetailGridView.RowDataBound += new GridViewRowEventHandler(DetailGridView_RowDataBound);

            DetailGridView.DataSource = dt;
            DetailGridView.DataBind();
        }

        protected void DetailGridView_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            //Only Setup dataRows
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (e.Row.DataItem as DataRowView);
                if (drv != null)
                {
                    // These casts throw if a column holds DBNull or another type.
                    bool leftMissing = (bool)drv[uDbCompare.leftDataMissing];
                    bool rightMissing = (bool)drv[uDbCompare.rightDataMissing];
                    string fieldName = (string)drv[uDbCompare.fieldName];
                    string leftVal = (string)drv[uDbCompare.left];
                    string rightVal = (string)drv[uDbCompare.right];
                    
                    // Left-missing is checked first, so when both sides are missing only the left
                    // cell turns red. The row counts as compared only when neither side is
                    // missing.
                    if (leftMissing)
                    {
                        SetCell(e.Row.Cells[1], DbCompareMatch.Missing);
                    }
                    else if (rightMissing)
                    {
                        SetCell(e.Row.Cells[2], DbCompareMatch.Missing);
                    }
                    else
                    {
                        if (uDbCompare.Compare(fieldName, leftVal, rightVal))
                            SetCell(e.Row.Cells[0], DbCompareMatch.Matching);
                        else
                            SetCell(e.Row.Cells[0], DbCompareMatch.NonMatching);
                    }
                    
                }
            } 
        }

        private void SetCell(TableCell cell, DbCompareMatch match)
        {
            // Any value other than these three leaves the cell's color unchanged.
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
              }
        }
    }

}
