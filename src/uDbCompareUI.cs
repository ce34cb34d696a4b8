/*
 * Static helpers for grid cells: adding a link that opens in a new window, colouring a cell by
 * match outcome, and finding a row's cell by data column name.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Our.Umbraco.uDbCompare
{
    public class uDbCompareUI
    {
        public static void SetLinkCell(TableCell cell, string text, string url)
        {
            HyperLink hyperLink = new HyperLink();
            hyperLink.Text = text;
            hyperLink.NavigateUrl = url;
            hyperLink.Target = "_blank";
            cell.Controls.Add(hyperLink);
        }

        public static void SetCellColour(TableCell cell, DbCompareMatch match)
        {
            switch (match)
            {
                case DbCompareMatch.Matching:
                    cell.BackColor = System.Drawing.Color.Green;
                    break;
                case DbCompareMatch.Missing:
                    cell.BackColor = System.Drawing.Color.Red;
                    break;
                case DbCompareMatch.NonMatching:
                    cell.BackColor = System.Drawing.Color.Yellow;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Assumes grid cells line up with the bound DataTable's columns by index. The row must be
        /// a data row, since DataItem is read. Returns null when no column matches, and when names
        /// repeat, the last match wins.
        /// </summary>
        public static TableCell GetCellFromColumnName(GridViewRow row, string columnName)
        {
            TableCell cell = null;

            System.Data.DataRowView drv = row.DataItem as System.Data.DataRowView;
            // With columns "Name", "Left" and "Right", asking for "Left" returns row.Cells[1].
            for (int i = 0; i < drv.Row.Table.Columns.Count; i++)
            {
                if (drv.Row.Table.Columns[i].ColumnName == columnName)
                    cell = row.Cells[i];
            }

            return cell;
        }

    }
}
