/*
 * Tests the comparison and query methods against two SQLite sample sites. Each test gets a new
 * instance of this class, and each instance builds fresh local and remote databases from
 * schema.sql plus a per-site script in its own temporary folder. The constructor also saves a node
 * with an href and sets HttpContext.Current to a request whose id is that node, so that uDbCompare
 * can find the node. Dispose removes the folder. The extern alias main qualifies types that come
 * from the program's own assembly.
 */
extern alias main;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using main::Our.Umbraco.uDbCompare;
using main::System.Data.OleDb;
using Mono.Data.Sqlite;
using Xunit;

namespace uDbCompareTests
{
    /// <summary>
    /// Runs against the two sample sites, made in a temporary folder from stubs/*.sql.
    /// </summary>
    public class CompareTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance keeps the database files of different tests apart.
        /// </summary>
        private string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private string local;
        private string remote;

        public CompareTests()
        {
            Directory.CreateDirectory(folder);
            local = MakeSite("local");
            remote = MakeSite("remote");

            // The saved href becomes the host prefix of the right-side links, as the expected
            // right link in the data type test shows.
            int nodeId = uDbCompareCMSNode.MakeNew(0, "Remote").Id;
            uDbCompareCMSNode.SaveHref(nodeId, "http://remote.example");
            // The request's query carries the node id. The page path given here is only part of
            // the fake request.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/src/index.aspx", "id=" + nodeId), new HttpResponse(TextWriter.Null));
        }

        private string MakeSite(string name)
        {
            string file = Path.Combine(folder, name + ".db");
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                // Runs schema.sql first so that the site script can insert into the tables it
                // creates. Both scripts are read from the test output folder.
                foreach (string script in new[] { "schema.sql", name + ".sql" })
                {
                    using (SqliteCommand command = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script)), connection))
                        command.ExecuteNonQuery();
                }
            }
            // The OleDb stub opens only the database value, as a file path. The server part is
            // there so that the value has the same form as a real connection string.
            return "server=localhost;database=" + file;
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private DataRow[] Compare(DbCompareItem item, DbCompareOptions option)
        {
            // DefaultView.ToTable copies the rows through the view's sort and filter. The test
            // therefore sees the order and subset the view gives, such as the alphabetical names
            // below.
            return uDbCompare.Compare(item, option, DbCompareLevel.NamePropertiesChildren, local, remote).DefaultView.ToTable().Rows.Cast<DataRow>().ToArray();
        }

        private static string Matches(DataRow[] rows)
        {
            // Each row becomes "name left/right", for example "Date Picker Matching/Missing",
            // joined with commas.
            return string.Join(", ", rows.Select(x => string.Format("{0} {1}/{2}", x[uDbCompare.fieldName], (DbCompareMatch)x[uDbCompare.leftMatch], (DbCompareMatch)x[uDbCompare.rightMatch])));
        }

        [Fact]
        public void CompareListsItemsByOption()
        {
            DataRow[] full = Compare(DbCompareItem.DataType, DbCompareOptions.Full);
            // Related Links holds the same pre-values on both sites under other numeric ids.
            Assert.Equal("Approved Color NonMatching/NonMatching, Date Picker Matching/Missing, Media Picker Missing/Matching, Related Links Matching/Matching, Rich Text Editor Matching/Matching, Textstring Matching/Matching", Matches(full));
            // The left link has no host and uses the local id 1013. The right link carries the
            // saved href and the remote id 2013.
            Assert.Equal("/umbraco/umbraco.aspx?app=developer&rightAction=developer%2Fdatatypes%2FeditDataType&id=1013#developer", full[0][uDbCompare.leftLink]);
            Assert.Equal("http://remote.example/umbraco/umbraco.aspx?app=developer&rightAction=developer%2Fdatatypes%2FeditDataType&id=2013#developer", full[0][uDbCompare.rightLink]);

            // Difference drops the rows that match on both sides. Left drops the item that is
            // missing on the left, and Right drops the one missing on the right.
            Assert.Equal("Approved Color NonMatching/NonMatching, Date Picker Matching/Missing, Media Picker Missing/Matching", Matches(Compare(DbCompareItem.DataType, DbCompareOptions.Difference)));
            Assert.DoesNotContain("Media Picker", Matches(Compare(DbCompareItem.DataType, DbCompareOptions.Left)));
            Assert.DoesNotContain("Date Picker", Matches(Compare(DbCompareItem.DataType, DbCompareOptions.Right)));
        }

        [Fact]
        public void PackagesGiveTheMatchOnlyTable()
        {
            DataRow[] rows = Compare(DbCompareItem.Package, DbCompareOptions.Full);
            // The package table has only three columns: the name, then the left and right match
            // values.
            Assert.Equal(new[] { uDbCompare.fieldName, uDbCompare.left, uDbCompare.right }, rows[0].Table.Columns.Cast<DataColumn>().Select(x => x.ColumnName));
            Assert.Equal("analytics Matching/Matching, blog Matching/Missing, forms NonMatching/NonMatching, shop Missing/Matching",
                string.Join(", ", rows.Select(x => string.Format("{0} {1}/{2}", x[uDbCompare.fieldName], (DbCompareMatch)x[uDbCompare.left], (DbCompareMatch)x[uDbCompare.right]))));
        }

        private DataRow[] Details(DbCompareItem item, string name)
        {
            return uDbCompare.CompareDetails(item, name, local, remote).Rows.Cast<DataRow>().ToArray();
        }

        [Fact]
        public void DetailsShowEachFieldOnBothSides()
        {
            DataRow[] goodbye = Details(DbCompareItem.Dictionary, "Goodbye");
            // Detail rows are one per field. The name column holds the field name, and the left
            // and right columns hold each site's value.
            DataRow value = goodbye.Single(x => (string)x[uDbCompare.fieldName] == "value");
            Assert.Equal("Goodbye", value[uDbCompare.left]);
            Assert.Equal("Bye", value[uDbCompare.right]);
            Assert.All(goodbye, x => Assert.False((bool)x[uDbCompare.rightDataMissing]));

            DataRow[] readMore = Details(DbCompareItem.Dictionary, "ReadMore");
            Assert.Contains(readMore, x => (string)x[uDbCompare.left] == "Read more");
            // Every row of an item that the remote site lacks is flagged as missing on the right.
            Assert.All(readMore, x => Assert.True((bool)x[uDbCompare.rightDataMissing]));

            DataRow[] preValues = Details(DbCompareItem.DataType, "Related Links").Where(x => (string)x[uDbCompare.fieldName] == "preValue").ToArray();
            Assert.Equal(new[] { "1046|Home", "1047|News" }, preValues.Select(x => (string)x[uDbCompare.left]));
            Assert.Equal(new[] { "2046|Home", "2047|News" }, preValues.Select(x => (string)x[uDbCompare.right]));
            // The pre-values differ only in their leading numbers, as in 1046|Home against
            // 2046|Home, yet Compare with the field name preValue counts each pair as equal.
            Assert.All(preValues, x => Assert.True(uDbCompare.Compare("preValue", (string)x[uDbCompare.left], (string)x[uDbCompare.right])));

            // A delimited pre-value only the right side has is listed beside the left's several.
            Assert.Contains(Details(DbCompareItem.DataType, "Approved Color"), x => (string)x[uDbCompare.right] == "Dark|Green");
        }

        [Fact]
        public void PublicQueriesReadTheDatabase()
        {
            // The ? mark is bound by position, so only the value 1000 matters. Three of the four
            // templates have that master.
            DataTable templates = uDbCompare.QueryDb("select alias from cmsTemplate where master = ? order by alias", local, new[] { new OleDbParameter("master", 1000) });
            Assert.Equal(new[] { "homePage", "newsPage", "textPage" }, templates.Rows.Cast<DataRow>().Select(x => (string)x["alias"]));
            Assert.Equal(4, uDbCompare.QueryDb("select * from cmsTemplate", local).Rows.Count);

            DbCompareQuery query = new DbCompareQuery();
            query.key = "key";
            query.fields = new System.Collections.Generic.List<string>() { "key", "pk" };
            var items = uDbCompare.GetValuesFromTableByTable(remote, query, "cmsDictionary", DbCompareItem.Dictionary);
            // Items come in table order. Each item's Key is taken from the key field, and its
            // DataValues hold the listed fields as strings, so pk reads "12".
            Assert.Equal(new[] { "Welcome", "Goodbye", "Search" }, items.Select(x => x.Key));
            Assert.Equal("12", items[1].DataValues["pk"]);
        }

        [Fact]
        public void UnknownDatabaseIsRefused()
        {
            // The stub opens SQLite with FailIfMissing, so a database file that does not exist
            // makes the query throw.
            Assert.ThrowsAny<Exception>(() => uDbCompare.QueryDb("select 1", "server=localhost;database=" + Path.Combine(folder, "missing.db")));
        }
    }
}
