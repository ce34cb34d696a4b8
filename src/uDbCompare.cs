/*
 * Compares setting records between two Umbraco databases reached over OLE DB and turns the outcome
 * into DataTables for display. GetSelect chooses, per item kind and depth, a SQL query plus the
 * key, field and child-field names. GetValuesFromTableBySelect runs that query on one connection
 * and folds the rows into uDbCompare items grouped by key, with extra joined rows becoming
 * children. The static Compare pairs left and right items by key and writes one row per outcome,
 * while CompareDetails lists field-by-field values for a single key. The remote connection string
 * lives in session state under a name built from the request's id query value, so remote work
 * needs a current HTTP request with session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using System.Configuration;
using System.Data.OleDb;

namespace Our.Umbraco.uDbCompare
{
    /// <summary>
    /// One compared record: the key used to pair it with a record from the other database, its
    /// named string values, optional child records built from extra joined rows, and the link kind
    /// and id used to build an edit URL. Instances are filled row by row in
    /// GetValuesFromTableBySelect and are then matched with the instance Compare method.
    /// </summary>
    public class uDbCompare
    {
        #region Static

        #region Column name constants
        /// <summary>
        /// Column names shared by CreateDataTable, the AddToTable overloads and CompareDetails.
        /// These are public mutable statics, so changing one renames that column in every table
        /// built afterwards and in every lookup made by name.
        /// </summary>
        public static string fieldName = "Name";
        public static string left = "left";
        public static string right = "right";
        public static string leftMatch = "leftMatch";
        public static string rightMatch = "rightMatch";
        public static string leftDataMissing = "leftDataMissing";
        public static string rightDataMissing = "rightDataMissing";
        public static string leftLink = "leftLink";
        public static string rightLink = "rightLink";
        #endregion
        #region Special fields

        /// <summary>
        /// The delimiter and field name that switch on the order-insensitive pre-value comparison.
        /// preValueFieldName is also spliced into the DataType SQL as a column alias, so it must
        /// stay a valid SQL identifier that matches the childKey and childFields lists.
        /// </summary>
        private static string preValueDelimiter = "|";
        private static string preValueFieldName = "preValue";
        #endregion
        #region Connection string

        public static string CurrentConnectionString
        {
            // Returns null when the umbracoDbDSN app setting is absent, which
            // IsValidDbConnection(false) then reports as invalid.
            get { return ConfigurationSettings.AppSettings["umbracoDbDSN"]; }
        }

        /// <summary>
        /// Node id taken from the current request's query string. It is used to scope the session
        /// key and to look up the remote server address.
        /// </summary>
        public static int nodeId
        {
            get
            {
                // The -1 default survives only when "id" is missing or empty. A non-numeric value
                // such as "abc" yields 0, because int.TryParse writes 0 to its out argument when
                // it fails; "?id=1050" yields 1050.
                int nId = -1;
                string sNodeId = HttpContext.Current.Request.QueryString["id"];
                if (!string.IsNullOrEmpty(sNodeId))
                    int.TryParse(sNodeId, out nId);

                return nId;
            }
        }

        public static string RemoteConnectionString
        {
            get
            {
                // The key is scoped per node, so each node keeps its own remote string. For
                // example, id 1050 gives "dbcompare_remoteConnectionString_1050". The getter
                // returns null when nothing is stored under that key, or when the stored value is
                // not a string.
                string sessionKey = string.Format("dbcompare_remoteConnectionString_{0}", nodeId);
                
                string sConnectionString = HttpContext.Current.Session[sessionKey] as string;                
                return sConnectionString;
            }
            set
            {
                string sessionKey = string.Format("dbcompare_remoteConnectionString_{0}", nodeId);

                // The setter uses the same per-node key as the getter, so a value written on one
                // node's page is read back only when the same id is in the query string.
                HttpContext.Current.Session[sessionKey] = value;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Maps a field name to the reader value converted to a string. It is created lazily
        /// through DataValues, so code that uses the field directly must go through that property
        /// first.
        /// </summary>
        private Dictionary<string, string> dataValues;
        private List<uDbCompare> children;
        /// <summary>
        /// The raw reader value of the query's linkIdField. It is kept as object and turned to a
        /// string only when it is written into a result row or URL.
        /// </summary>
        private object linkId;
        private LinkItem linkItem;
        /// <summary>
        /// Pairing key between the two sides. Every comparison on it uses ==, which is ordinal and
        /// case-sensitive, so "Home" and "home" count as different records.
        /// </summary>
        private string key;
        /// <summary>
        /// Set only on child records whose key still holds the pre-value delimiter after numeric
        /// segments are removed. CompareDetails uses it to pair a delimited child with the other
        /// side's single child.
        /// </summary>
        private bool keyContainsDelimeter;

        public object LinkId
        {
            get { return linkId; }
            set { linkId = value; }
        }

        public LinkItem LinkItem
        {
            get { return linkItem; }
            set { linkItem = value; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public bool KeyContainsDelimeter
        {
            get { return keyContainsDelimeter; }
            set { keyContainsDelimeter = value; }
        }

        /// <summary>
        /// Never returns null. Compare relies on this when it reads Count and ContainsKey on both
        /// sides, even for records that never had values added.
        /// </summary>
        public Dictionary<string, string> DataValues
        {
            get  {
                if (dataValues == null)
                    dataValues = new Dictionary<string, string>();
                
                return dataValues; 
            }
        }

        public List<uDbCompare> Children
        {
            get {
                if (children == null)
                    children = new List<uDbCompare>();

                return children; 
            }
        }

        /// <summary>
        /// Creates the list on first use, in the same way the Children getter does, so children
        /// added here are visible through Children.
        /// </summary>
        public void AddChild(uDbCompare dbCompare)
        {
            if (children == null)
                children = new List<uDbCompare>();

            children.Add(dbCompare);
        }

        /// <summary>
        /// Insert-or-overwrite: if a field name is added twice, the last value wins. The DataValues
        /// property call in the condition also guarantees that the backing dictionary exists before
        /// it is written to directly.
        /// </summary>
        public void AddDataValue(string key, string value)
        {
            if (!DataValues.ContainsKey(key))
                dataValues.Add(key, value);
            else
                dataValues[key] = value;
        }

        /// <summary>
        /// Checks in a fixed order: key, then value count, then each value, then (at the deepest
        /// level) children. The first check that fails decides the result. For example, at
        /// NameProperties, {alias=a, parentAlias=p} against {alias=a, parentAlias=q} gives
        /// NonMatching, and against {alias=a} alone gives Missing.
        /// </summary>
        public DbCompareMatch Compare(uDbCompare itemToCompare, DbCompareLevel compareLevel)
        {
            //check key
            DbCompareMatch? dbCompareMatch = null;
            // A key mismatch is returned as NonMatching at every level. The static Compare only
            // calls this method for pairs that share a key, so this branch matters only to other
            // callers.
            if (Key == itemToCompare.Key)
                dbCompareMatch = DbCompareMatch.Matching;
            else
                dbCompareMatch = DbCompareMatch.NonMatching;

            //check data count
            if (compareLevel == DbCompareLevel.Name || dbCompareMatch == DbCompareMatch.NonMatching)
                return dbCompareMatch.Value;

            // A different number of values is reported as Missing rather than NonMatching. This
            // happens before any single value is looked at.
            if (itemToCompare.DataValues.Count != DataValues.Count)
                return DbCompareMatch.Missing;

            //check data values
            foreach (string key in DataValues.Keys)
            {
                // Counts are equal at this point, so a field name absent on the other side means
                // the two sets of names differ. That is also reported as Missing.
                if (!itemToCompare.DataValues.ContainsKey(key))
                    return DbCompareMatch.Missing;

                // Each value goes through the static string Compare. A "preValue" field holding
                // delimited lists is therefore compared with its numeric ids dropped, and every
                // other field needs an exact match.
                if (!Compare(key, DataValues[key], itemToCompare.DataValues[key]))
                    return DbCompareMatch.NonMatching;
            }

            if (compareLevel == DbCompareLevel.NamePropertiesChildren)
            {
                // Children are compared with the Difference option, so only children that are
                // absent on one side, or unequal, produce rows. A null table, which comes back
                // when both child lists are empty, counts as matching.
                DataTable children = uDbCompare.Compare(DbCompareOptions.Difference, compareLevel, Children, itemToCompare.Children);
                if (children != null && children.Rows.Count > 0)
                    return DbCompareMatch.NonMatching;
            }

            return DbCompareMatch.Matching;
        }

        #region Static methods

        /// <summary>
        /// Wraps only the exact lowercase names "key" and "group" in brackets, because both are
        /// reserved words in SQL Server. "Key" with a capital letter passes through unchanged.
        /// </summary>
        private static string GetFormattedColumnName(string columnName)
        {
            if (columnName == "key" || columnName == "group")
                columnName = "[" + columnName + "]";

            return columnName;
        }

        /// <summary>
        /// Builds "select key,field,... from table" with the key column first and skips the key if
        /// it also appears in fields. For example, key "key", fields {"key","value"} and table
        /// "cmsDictionary" give "select [key],value from cmsDictionary".
        /// </summary>
        private static void SetFormattedSelect(ref DbCompareQuery query, string table)
        {
            StringBuilder sbSelect = new StringBuilder();
            sbSelect.Append(string.Format("select {0}", GetFormattedColumnName(query.key)));
            foreach (string field in query.fields)
            {
                if(field != query.key)
                    sbSelect.Append(string.Format(",{0}", GetFormattedColumnName(field)));
            }
            sbSelect.Append(string.Format(" from {0}", table));

            query.select = sbSelect.ToString();
        }

        /// <summary>
        /// Row writer for the match-only schema that CreateDataTable builds for Unknown and
        /// Content, where the left and right columns hold DbCompareMatch values instead of strings.
        /// </summary>
        private static void AddToTable(DataTable dt, string name, DbCompareMatch leftMatch, DbCompareMatch rightMatch)
        {
            DataRow row = dt.NewRow();
            row[fieldName] = name;
            row[left] = leftMatch;
            row[right] = rightMatch;
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Row writer for the CompareDetails table. Both missing flags start false, and
        /// CompareDetails sets them to true afterwards for a side whose record was not found.
        /// </summary>
        private static void AddToTable(DataTable dt, string name, string leftData, string rightData)
        {
            DataRow row = dt.NewRow();
            row[fieldName] = name;
            row[left] = leftData;
            row[right] = rightData;
            row[leftDataMissing] = false;
            row[rightDataMissing] = false;
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Row writer for the link schema. The left and right columns hold each side's LinkId as
        /// text. A null item leaves its side's id and link cells unset. The left link is built
        /// without a server prefix and the right link with the remote one.
        /// </summary>
        private static void AddToTable(DataTable dt, string name, uDbCompare leftCompareItem, uDbCompare rightCompareItem, DbCompareMatch leftMatchItem, DbCompareMatch rightMatchItem)
        {
            DataRow row = dt.NewRow();
            row[fieldName] = name;            
            if (leftCompareItem != null)
                row[left] = leftCompareItem.LinkId.ToString();

            if (rightCompareItem != null)
                row[right] = rightCompareItem.LinkId.ToString();

            row[leftMatch] = leftMatchItem;
            row[rightMatch] = rightMatchItem;

            if (leftCompareItem != null)
                row[leftLink] = GetLinkUrl(leftCompareItem.LinkItem, leftCompareItem.LinkId, false);

            if (rightCompareItem != null)
                row[rightLink] = GetLinkUrl(rightCompareItem.LinkItem, rightCompareItem.LinkId, true);

            dt.Rows.Add(row);
        }

        /// <summary>
        /// Appends the SQL Server OLE DB provider when the string names none. The Contains check is
        /// case-sensitive, so only the exact text "Provider" counts. For example,
        /// "server=s;database=d" becomes "server=s;database=d;Provider=SQLOLEDB".
        /// </summary>
        public static string FormatConnectionString(string connectionString)
        {
            if(!connectionString.Contains("Provider"))
                connectionString = connectionString + ";Provider=SQLOLEDB";

            return connectionString;
        }

        /// <summary>
        /// Return a normalized server name
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static string GetServerName(string connectionString, string notFound)
        {
            // Parses semicolon-separated name=value pairs and matches only the names "server" and
            // "database", ignoring case. Any other pair, such as "Data Source", is skipped.
            string returnValue = null;
            String server = null;
            String database = null;

            if (!String.IsNullOrEmpty(connectionString))
            {
                String[] acValues = connectionString.Split(';');
                foreach (String sConnectionValue in acValues)
                {
                    String[] acValue = sConnectionValue.Split('=');

                    //SqlDataSource container uses 'server'
                    if (acValue[0].Equals("server", StringComparison.InvariantCultureIgnoreCase))
                        server = acValue[1];

                    //SqlDataSource container uses 'database'
                    if (acValue[0].Equals("database", StringComparison.InvariantCultureIgnoreCase))
                        database = acValue[1];
                }

                // For example, "server=db1;database=umb" gives "db1 -> umb", and a string with
                // only "server=db1" gives "db1 -> ".
                returnValue = string.Format("{0} -> {1}", server, database);
            }

            // Applies both to null or empty input and to a non-empty string that has neither pair,
            // so callers always receive notFound rather than null or a bare " -> ".
            if (string.IsNullOrEmpty(server) && string.IsNullOrEmpty(database))
                returnValue = notFound;


            return returnValue;
        }

        /// <summary>
        /// A string counts as usable only if it is non-empty, contains no "{" character, and
        /// contains "server" and "database" anywhere, ignoring case. The check is purely textual
        /// and never opens a connection.
        /// </summary>
        public static bool IsValidDbConnection(bool useRemoteConnection)
        {
            string sConnectionString = CurrentConnectionString;
            if (useRemoteConnection)
                sConnectionString = RemoteConnectionString;

            if (string.IsNullOrEmpty(sConnectionString) || sConnectionString.Contains("{") || sConnectionString.IndexOf("server", StringComparison.InvariantCultureIgnoreCase) < 0 ||
                sConnectionString.IndexOf("database", StringComparison.InvariantCultureIgnoreCase) < 0)
            {
                return false;
            }

            return true;
        }

        public static List<uDbCompare> GetValuesFromTableByTable(string connectionString, DbCompareQuery query, string table, DbCompareItem compareItem)
        {
            // SetFormattedSelect overwrites query.select, so any custom select already on the
            // query is replaced by the generated table select before the shared reader code runs.
            SetFormattedSelect(ref query, table);
            return GetValuesFromTableBySelect(connectionString, query, compareItem);
        }

        public static DataTable QueryDb(string query, string connectionString)
        {
            // Runs the query without parameters by delegating to the overload below with a null
            // array.
            return QueryDb(query, connectionString, null);
        }

        public static DataTable QueryDb(string query, string connectionString, OleDbParameter[] parameters)
        {
            DataTable dtReturn = new DataTable();
            // The connection string is passed through FormatConnectionString, so a plain SQL
            // Server string works without a Provider entry.
            using (OleDbConnection conn = new OleDbConnection(FormatConnectionString(connectionString)))
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(query, conn);
                // Parameters are added in array order. OLE DB binds "?" placeholders by position,
                // not by name.
                if (parameters != null)
                    cmd.Parameters.AddRange(parameters);

                OleDbDataReader reader = cmd.ExecuteReader();                
                // Load reads every row before the using block closes the connection, so the table
                // returned can be used after the connection is gone.
                dtReturn.Load(reader);
            }

            // DataTable.Load can create columns as read-only from the reader's schema. Clearing
            // the flag lets callers edit or annotate the returned rows.
            foreach (DataColumn column in dtReturn.Columns)
            {
                column.ReadOnly = false;
            }

            return dtReturn;
        }

        /// <summary>
        /// Used to return values to be compared based on a custom select query
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static List<uDbCompare> GetValuesFromTableBySelect(string connectionString, DbCompareQuery query, DbCompareItem compareItem)
        {
            // Results keep the order in which the database returns rows. Items are grouped by key
            // only when the query asks for children.
            List<uDbCompare> returnValue = new List<uDbCompare>();
            // Both sides of a comparison call this method with the same query object, once per
            // connection string, so each call opens and closes its own connection.
            using (OleDbConnection conn = new OleDbConnection(FormatConnectionString(connectionString)))
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(query.select, conn);
                OleDbDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    uDbCompare compare = new uDbCompare();

                    // Every column value is turned into text with ToString. A database null
                    // becomes an empty string, so a null key pairs with the other side's null key.
                    string key = reader[query.key].ToString();
                    compare.Key = key;

                    // Queries with no linkIdField, such as Package, leave LinkItem and LinkId
                    // unset. AddToTable's link overload then has no id to write for these items.
                    if (!string.IsNullOrEmpty(query.linkIdField))
                    {                        
                        compare.LinkItem = query.linkItem;
                        compare.LinkId = reader[query.linkIdField];
                    }

                    // Linear search of the items built so far. Only the first item with a given
                    // key ever receives children.
                    uDbCompare findCompare = returnValue.Where(x => x.Key == key).FirstOrDefault() ;

                    // Without children, every row becomes its own item, even when keys repeat.
                    // With children, only the first row for a key supplies the parent values, and
                    // later rows with that key add just another child.
                    if (!query.createChildren || findCompare == null)
                    {
                        foreach (var field in query.fields)
                        {
                            compare.AddDataValue(field, reader[field].ToString());
                        }

                        returnValue.Add(compare);

                        findCompare = compare;
                    }

                    // One child is added per row, including the first row for a key. A left outer
                    // join that finds no child row still yields a child whose key and values are
                    // empty strings.
                    if (query.createChildren)
                    {
                        uDbCompare child = new uDbCompare();
                        child.Key = reader[query.childKey].ToString();

                        // Numeric segments are dropped from the child key, so "5|Red" becomes
                        // "Red" and carries no flag, while "Red|Blue" stays as it is and is
                        // flagged as delimited.
                        if (query.childKeyContainsDelimiter)
                        {
                            child.Key = DelimitedListWithoutNumeric(child.Key, preValueDelimiter);
                            if (child.Key.Contains(preValueDelimiter))
                                child.KeyContainsDelimeter = true;
                        }

                        foreach (var field in query.childFields)
                        {
                            child.AddDataValue(field, reader[field].ToString());
                        }

                        // findCompare points either at the item created from this row or at the
                        // earlier item with the same key, so children always attach to the first
                        // item for that key.
                        findCompare.AddChild(child);
                    }
                }             
            }

            return returnValue;
        }

        /// <summary>
        /// Picks the result columns from the link kind. Unknown and Content hold match values in
        /// left and right, and the listed setting kinds hold ids, match values and links. Any other
        /// value gives a table with only the Name column.
        /// </summary>
        public static DataTable CreateDataTable(LinkItem linkItem)
        {
            DataTable table = new DataTable();
            table.Columns.Add(fieldName, typeof(string));

            switch (linkItem)
            {
                case LinkItem.Unknown:              
                case LinkItem.Content:
                    table.Columns.Add(left, typeof(DbCompareMatch));
                    table.Columns.Add(right, typeof(DbCompareMatch));
                    break;
                case LinkItem.Template:
                case LinkItem.DocType:
                case LinkItem.MediaType:
                case LinkItem.Dictionary:
                case LinkItem.Macro:
                case LinkItem.MemberType:
                case LinkItem.MemberGroup:
                case LinkItem.RelationType:
                case LinkItem.DataType:
                case LinkItem.Language:
                    //Handle child comparisons and matchings
                    table.Columns.Add(left, typeof(string));
                    table.Columns.Add(right, typeof(string));
                    table.Columns.Add(leftMatch, typeof(DbCompareMatch));
                    table.Columns.Add(rightMatch, typeof(DbCompareMatch));

                    //Link to CMS
                    table.Columns.Add(leftLink, typeof(string));
                    table.Columns.Add(rightLink, typeof(string));
                    break;
            }

            return table;
        }

        /// <summary>
        /// Compares 2 collections of compare items, can be set to return difference or intersection of the 2 sets. Compares children data if available.
        /// </summary>
        /// <param name="compareOptions"></param>
        /// <param name="leftCompare"></param>
        /// <param name="rightCompare"></param>
        /// <returns></returns>
        private static DataTable Compare(DbCompareOptions compareOptions, DbCompareLevel compareLevel, List<uDbCompare> leftCompare, List<uDbCompare> rightCompare)
        {
            // Stays null when both lists are empty. Callers, such as the child check in the
            // instance Compare, must handle a null result.
            DataTable objReturn = null;

            //create table datatype schema based on the type of item it is
            uDbCompare tableLinkItem = leftCompare.FirstOrDefault();
            if (tableLinkItem == null)
                tableLinkItem = rightCompare.FirstOrDefault();

            if (tableLinkItem != null)
                objReturn = CreateDataTable(tableLinkItem.LinkItem);

            //compare left to right
            foreach (uDbCompare leftItem in leftCompare)
            {
                // Each left item is paired with the first right item that has the same key. Any
                // later right duplicates of that key are never paired.
                uDbCompare rightItem = rightCompare.Where(x => x.Key == leftItem.Key).FirstOrDefault();

                // Absent on the right: the row is (Matching, Missing), and it is written unless
                // only right-side rows were asked for.
                if (rightItem == null)
                { 
                    //left item doesn't exist in right set
                    if (compareOptions != DbCompareOptions.Right)
                    {
                        // Items with the Unknown link kind use the match-only row writer so they
                        // fit the Unknown schema. Other kinds write ids and links.
                        if(leftItem.LinkItem == LinkItem.Unknown)
                            AddToTable(objReturn, leftItem.Key, DbCompareMatch.Matching, DbCompareMatch.Missing);
                        else
                            AddToTable(objReturn, leftItem.Key, leftItem, null, DbCompareMatch.Matching, DbCompareMatch.Missing);
                    }
                        
                }
                else
                {                    
                    //compare various properties
                    switch (leftItem.Compare(rightItem, compareLevel))
                    {
                        // Equal items are left out of the result only under Difference.
                        case DbCompareMatch.Matching:
                            //difference - don't show matching
                            if (compareOptions != DbCompareOptions.Difference)
                            {
                                if (leftItem.LinkItem == LinkItem.Unknown)
                                    AddToTable(objReturn, leftItem.Key, DbCompareMatch.Matching, DbCompareMatch.Matching);
                                else
                                    AddToTable(objReturn, leftItem.Key, leftItem, rightItem, DbCompareMatch.Matching, DbCompareMatch.Matching);
                            }
                            break;
                        // Missing from Compare means the value sets differ in size or in field
                        // names. The row is written as if the right item were absent, with no
                        // right id or link.
                        case DbCompareMatch.Missing:
                            if (compareOptions != DbCompareOptions.Right)
                            {
                                if (leftItem.LinkItem == LinkItem.Unknown)
                                    AddToTable(objReturn, leftItem.Key, DbCompareMatch.Matching, DbCompareMatch.Missing);
                                else
                                    AddToTable(objReturn, leftItem.Key, leftItem, null, DbCompareMatch.Matching, DbCompareMatch.Missing);

                            }
                            break;
                        // Unequal pairs are written under every option, with both sides marked
                        // NonMatching and both ids and links filled in.
                        case DbCompareMatch.NonMatching:
                                if (leftItem.LinkItem == LinkItem.Unknown)
                                    AddToTable(objReturn, leftItem.Key, DbCompareMatch.NonMatching, DbCompareMatch.NonMatching);
                                else
                                    AddToTable(objReturn, leftItem.Key, leftItem, rightItem, DbCompareMatch.NonMatching, DbCompareMatch.NonMatching);
                            break;
                    }                                        
                }
            }

            // The second pass only adds right items with no left key. Pairs with a shared key were
            // already written in the first pass.
            foreach (uDbCompare rightItem in rightCompare)
            {
                uDbCompare leftItem = leftCompare.Where(x => x.Key == rightItem.Key).FirstOrDefault();

                if (leftItem == null)
                {
                    //right item doesn't exist in left set
                    if (compareOptions != DbCompareOptions.Left)
                    {
                        if(rightItem.LinkItem == LinkItem.Unknown)
                            AddToTable(objReturn, rightItem.Key, DbCompareMatch.Missing, DbCompareMatch.Matching);
                        else
                            AddToTable(objReturn, rightItem.Key, null, rightItem, DbCompareMatch.Missing, DbCompareMatch.Matching);
                        
                    }
                }
            }

            // Only the DefaultView is sorted. The Rows collection keeps insertion order, so
            // consumers must read the view to see rows sorted by Name.
            if (objReturn != null)
                objReturn.DefaultView.Sort = fieldName + " asc";

            return objReturn;
        }

        public static DataTable Compare(DbCompareItem compareItem, DbCompareOptions compareOptions, DbCompareLevel compareLevel, string leftConnectionString, string rightConnectionString)
        {   
            // One query object drives both sides, so both databases must have the tables and
            // columns named in its SQL and field lists.
            DbCompareQuery select = uDbCompare.GetSelect(compareItem, compareLevel);            
            List<uDbCompare> leftCompare = uDbCompare.GetValuesFromTableBySelect(leftConnectionString, select, compareItem);           
            List<uDbCompare> rightCompare = uDbCompare.GetValuesFromTableBySelect(rightConnectionString, select, compareItem);
            return uDbCompare.Compare(compareOptions, compareLevel, leftCompare, rightCompare);
        }


        /// <summary>
        /// Plain ordinal string equality, except for the "preValue" field when both values contain
        /// the delimiter. For example, ("preValue", "5|Red", "9|Red") is true, because both reduce
        /// to "Red", while ("text", "5|Red", "9|Red") is false.
        /// </summary>
        public static bool Compare(string field, string left, string right)
        {
            //return a string comparison matching unless the field is our 'pre-value' scenario - special case
            if (field != preValueFieldName || !left.Contains(preValueDelimiter) || !right.Contains(preValueDelimiter))
                return left == right;

            return DelimitedListWithoutNumeric(left, preValueDelimiter) == DelimitedListWithoutNumeric(right, preValueDelimiter);
        }

        /// <summary>
        /// Drops every segment that parses as an int and joins the rest back with the delimiter.
        /// For example, "12|Red|3" gives "Red". A value with no delimiter is returned unchanged,
        /// even if it is numeric. Empty segments are kept, so "a||b" stays "a||b".
        /// </summary>
        private static string DelimitedListWithoutNumeric(string list, string delimiter)
        {
            if (!list.Contains(delimiter))
                return list;

            //return scenario where order doesn't count, ie. pre-values of dropdowns - numeric ids can be in diff. order depending on table
            List<string> returnValues = new List<string>();
            foreach (string value in list.Split(new string[] { delimiter }, StringSplitOptions.None))
            {
                //strip out number that contains no alpha
                int n;
                // int.TryParse also accepts a leading sign and surrounding white space, so
                // segments such as "-3" or " 7" are dropped too.
                if (!int.TryParse(value, out n))
                    returnValues.Add(value);
            }

            return String.Join(delimiter, returnValues.ToArray());
        }

        /// <summary>
        /// Writes one row per data value, using the field name as Name. When both records exist,
        /// the left record's field names decide the rows, and each right value is looked up by the
        /// same name.
        /// </summary>
        private static void CompareDetails(DataTable dt, uDbCompare leftCompare, uDbCompare rightCompare)
        {
            if (leftCompare != null)
            {
                foreach (KeyValuePair<string, string> dataValue in leftCompare.DataValues)
                {
                    if (rightCompare == null)
                    {
                        AddToTable(dt, dataValue.Key, dataValue.Value, string.Empty);
                    }
                    else
                    {
                        // When the right record lacks the field, FirstOrDefault yields a default
                        // pair whose Value is null.
                        KeyValuePair<string, string> rightDataValue = rightCompare.DataValues.Where(x => x.Key == dataValue.Key).FirstOrDefault();
                        AddToTable(dt, dataValue.Key, dataValue.Value, rightDataValue.Value);
                    }                    
                }
            }

            if (rightCompare != null)
            {
                foreach (KeyValuePair<string, string> dataValue in rightCompare.DataValues)
                {
                    // Right-only rows are written only when there is no left record at all,
                    // because fields shared with an existing left record were already covered by
                    // the loop above.
                    if (leftCompare == null)
                    {
                        AddToTable(dt, dataValue.Key, string.Empty, dataValue.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a field-by-field view of one key across both databases: the parent's values
        /// first, then its children. Each side's missing flag is set on every row when that side
        /// has no record with the key.
        /// </summary>
        public static DataTable CompareDetails(DbCompareItem compareItem, string key, string leftConnectionString, string rightConnectionString)
        {   
            //create table with base details key
            DataTable dt = new DataTable();
            dt.Columns.Add(fieldName, typeof(string));
            dt.Columns.Add(left, typeof(string));
            dt.Columns.Add(right, typeof(string));
            dt.Columns.Add(leftDataMissing, typeof(bool));
            dt.Columns.Add(rightDataMissing, typeof(bool));

            // Details always use the deepest level, so children are loaded whatever level the
            // overview comparison used.
            DbCompareQuery select = uDbCompare.GetSelect(compareItem, DbCompareLevel.NamePropertiesChildren);

            // Each side is loaded in full and then filtered, so this costs a whole query per side.
            // The first item with the key is used.
            uDbCompare leftCompare = uDbCompare.GetValuesFromTableBySelect(leftConnectionString, select, compareItem).Where(x => x.Key == key).FirstOrDefault();
            uDbCompare rightCompare = uDbCompare.GetValuesFromTableBySelect(rightConnectionString, select, compareItem).Where(x => x.Key == key).FirstOrDefault();

            //compare parent details
            CompareDetails(dt, leftCompare, rightCompare);

            //compare children details
            if (leftCompare != null)
            {
                foreach (uDbCompare leftChild in leftCompare.Children)
                {
                    if (rightCompare == null)
                    {
                        CompareDetails(dt, leftChild, null);
                    }
                    else
                    {
                        // Children are paired by key. The same ordinal rules as the parent
                        // comparison apply, so a child key must match exactly.
                        uDbCompare rightChild = rightCompare.Children.Where(x => x.Key == leftChild.Key).FirstOrDefault();

                        //if no matching right child, check for scenario when left is delimited and right is one
                        //this scenario covers template -> doctype -> propertytype checks
                        if (rightChild == null && leftChild.KeyContainsDelimeter && rightCompare.Children.Count == 1)
                        {
                            // This pairing relies on keyContainsDelimeter, which is set only when
                            // the query marks child keys as delimited, as the DataType query does.
                            rightChild = rightCompare.Children.First();
                        }

                        CompareDetails(dt, leftChild, rightChild);
                    }
                }
            }

            //check for right side children not in left side
            if (rightCompare != null)
            {
                // Children already paired in the loop above are skipped here, because only right
                // children with no left key reach CompareDetails.
                foreach (uDbCompare rightChild in rightCompare.Children)
                {
                    if (leftCompare == null)
                    {
                        CompareDetails(dt, null, rightChild);
                    }
                    else
                    {
                        // A right child with no left match reaches CompareDetails with a null left
                        // child, so its rows show empty left values.
                        uDbCompare leftChild = leftCompare.Children.Where(x => x.Key == rightChild.Key).FirstOrDefault();

                        //if no matching left row
                        if (leftChild == null)
                        {
                            //special scenario, reverse case to above:
                            //skip a delimited right child when the left side has a single child
                            if (!rightChild.KeyContainsDelimeter || leftCompare.Children.Count != 1)
                                CompareDetails(dt, leftChild, rightChild);
                        }
                    }
                }
            }

            //if either the left or right doesn't exist flag to set all properties 
            //left or right to missing

            if (leftCompare == null)
            {
                // Flags are set after all rows are written, so they cover the parent rows and
                // every child row alike.
                foreach (DataRow row in dt.Rows)
                {
                    row[leftDataMissing] = true;
                }
            }

            if (rightCompare == null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    row[rightDataMissing] = true;
                }
            }

            return dt;
        }

        /// <summary>
        /// Builds the query for one item kind and depth. It sets the link kind, the column read as
        /// the link id, the pairing key, the fields stored as data values, the SQL, and, at the
        /// deepest level, the child key and child fields.
        /// </summary>
        private static DbCompareQuery GetSelect(DbCompareItem compareItem, DbCompareLevel compareLevel)
        {
            DbCompareQuery select = new DbCompareQuery();

            switch (compareItem)
            {
                // At the Name and NameProperties levels the SQL is identical and only the field
                // list changes. At Name, Compare stops after the key check anyway. Rows are
                // filtered by MasterContentType being not null and by a fixed nodeObjectType
                // value.
                case DbCompareItem.DocTypeTemplate:
                    select.linkItem = LinkItem.DocType;
                    select.linkIdField = "nodeId";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:                            
                            select.fields = new List<string>() { "alias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where c.MasterContentType is not null and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";
                            break;
                        case DbCompareLevel.NameProperties:                            
                            select.fields = new List<string>() { "alias", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where c.MasterContentType is not null and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "alias", "icon", "thumbnail", "description", "parentAlias" };
                            // Each template joined to the type yields one row, and so one child
                            // keyed by templateAlias. A type with no template still gets one child
                            // with an empty key.
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias, 
                                                    dt.templateNodeId, dt.IsDefault, Template.alias as templateAlias
                                                from cmsContentType c 
                                                join umbracoNode n on c.nodeId = n.Id                                                 
                                                left outer join cmsContentType p on c.masterContentType = p.nodeId 
                                                left outer join cmsDocumentType dt on c.nodeid = dt.contenttypenodeid 
                                                left outer join umbracoNode TemplateNode on dt.templateNodeId = TemplateNode.id 
                                                left outer join cmsTemplate Template on TemplateNode.id = Template.nodeId
                                                where c.MasterContentType is not null 
                                                    and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";
                                
                                select.createChildren = true;
                                select.childKey = "templateAlias";
                                select.childFields = new List<string>() { "templateAlias", "IsDefault" };
                            
                            break;
                    }
                    break;

                // Compares the allowed child types of each type, with one child per allowed type,
                // keyed by its alias.
                case DbCompareItem.DocTypeStructure:
                    select.linkItem = LinkItem.DocType;
                    select.linkIdField = "nodeId";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "alias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where c.MasterContentType is not null and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "alias", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where c.MasterContentType is not null and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "alias", "icon", "thumbnail", "description", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias, 
                                                    ctChild.alias as ChildAlias
                                                from cmsContentType c 
                                                join umbracoNode n on c.nodeId = n.Id                                                 
                                                left outer join cmsContentType p on c.masterContentType = p.nodeId 
                                                left outer join cmsContentTypeAllowedContentType ct on c.nodeid = ct.id
                                                left outer join cmsContentType ctChild on ct.allowedid = ctchild.nodeid
                                                where c.MasterContentType is not null 
                                                    and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";

                            select.createChildren = true;
                            select.childKey = "ChildAlias";
                            select.childFields = new List<string>() { "ChildAlias" };

                            break;
                    }
                    break;

                // One child per property type, keyed by property alias and carrying name, tab,
                // database type and control name, all compared as exact strings.
                case DbCompareItem.DocTypeProperty:
                    select.linkItem = LinkItem.DocType;
                    select.linkIdField = "nodeId";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "alias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where c.MasterContentType is not null and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "alias", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where c.MasterContentType is not null and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "alias", "icon", "thumbnail", "description", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias, 
                                                    pt.alias as propertyAlias, pt.name as propertyName, t.text as Tab,
                                                    dt.dbType as propertyDbType, dataTypeNode.text as propertyControlType
                                                from cmsContentType c 
                                                join umbracoNode n on c.nodeId = n.Id                                                 
                                                left outer join cmsContentType p on c.masterContentType = p.nodeId 
                                                left outer join cmsPropertyType pt on c.NodeId = pt.contentTypeId 
                                                left outer join cmsTab t on pt.tabId = t.id
							                    left outer join cmsdatatype dt on pt.dataTypeId = dt.nodeid
							                    left outer join umbracoNode dataTypeNode on dt.nodeid = dataTypeNode.id
                                                where c.MasterContentType is not null 
                                                    and n.nodeObjectType = 'A2CB7800-F571-4787-9638-BC48539A0EFB'";

                            select.createChildren = true;
                            select.childKey = "propertyAlias";
                            select.childFields = new List<string>() { "propertyAlias", "propertyName", "tab", "propertyDbType", "propertyControlType" };

                            break;
                    }
                    break;

                // Same shape as the document type queries, but with no MasterContentType filter
                // and with a different nodeObjectType value.
                case DbCompareItem.MediaTypeStructure:
                    select.linkItem = LinkItem.MediaType;
                    select.linkIdField = "nodeId";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "alias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where n.nodeObjectType = '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "alias", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where n.nodeObjectType = '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "alias", "icon", "thumbnail", "description", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias, 
                                                    ctChild.alias as ChildAlias
                                                from cmsContentType c 
                                                join umbracoNode n on c.nodeId = n.Id                                                 
                                                left outer join cmsContentType p on c.masterContentType = p.nodeId 
                                                left outer join cmsContentTypeAllowedContentType ct on c.nodeid = ct.id
                                                left outer join cmsContentType ctChild on ct.allowedid = ctchild.nodeid
                                                where n.nodeObjectType = '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'";
                            select.createChildren = true;
                            select.childKey = "ChildAlias";
                            select.childFields = new List<string>() { "ChildAlias" };

                            break;
                    }
                    break;

                // Like DocTypeProperty but filtered by the media nodeObjectType value. The child
                // field list names "tab" while the SQL alias is Tab; the reader's name lookup
                // ignores case when no exact match exists.
                case DbCompareItem.MediaTypeProperty:
                    select.linkItem = LinkItem.MediaType;
                    select.linkIdField = "nodeId";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "alias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where n.nodeObjectType = '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "alias", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where n.nodeObjectType = '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "alias", "icon", "thumbnail", "description", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias, 
                                                    pt.alias as propertyAlias, pt.name as propertyName, t.text as Tab,
                                                    dt.dbType as propertyDbType, dataTypeNode.text as propertyControlType
                                                from cmsContentType c 
                                                join umbracoNode n on c.nodeId = n.Id                                                 
                                                left outer join cmsContentType p on c.masterContentType = p.nodeId 
                                                left outer join cmsPropertyType pt on c.NodeId = pt.contentTypeId 
                                                left outer join cmsTab t on pt.tabId = t.id
							                    left outer join cmsdatatype dt on pt.dataTypeId = dt.nodeid
							                    left outer join umbracoNode dataTypeNode on dt.nodeid = dataTypeNode.id
                                                where n.nodeObjectType = '4EA4382B-2F5A-4C2B-9587-AE9B3CF3602E'";

                            select.createChildren = true;
                            select.childKey = "propertyAlias";
                            select.childFields = new List<string>() { "propertyAlias", "propertyName", "tab", "propertyDbType", "propertyControlType" };

                            break;
                    }
                    break;

                // Member type properties carry no tab column, so the child field list has four
                // entries instead of five.
                case DbCompareItem.MemberType:
                    select.linkItem = LinkItem.MemberType;
                    select.linkIdField = "nodeId";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "alias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where n.nodeObjectType = '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "alias", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias from cmsContentType c left outer join cmsContentType p on c.masterContentType = p.nodeId join umbracoNode n on c.nodeId = n.Id where n.nodeObjectType = '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "alias", "icon", "thumbnail", "description", "parentAlias" };
                            select.select = @"select c.nodeId, c.alias, c.icon, c.thumbnail, c.description, p.alias as parentAlias, 
                                                    pt.alias as propertyAlias, pt.name as propertyName, 
                                                    dt.dbType as propertyDbType, dataTypeNode.text as propertyControlType
                                                from cmsContentType c 
                                                join umbracoNode n on c.nodeId = n.Id                                                 
                                                left outer join cmsContentType p on c.masterContentType = p.nodeId 
                                                left outer join cmsPropertyType pt on c.NodeId = pt.contentTypeId 
							                    left outer join cmsdatatype dt on pt.dataTypeId = dt.nodeid
							                    left outer join umbracoNode dataTypeNode on dt.nodeid = dataTypeNode.id
                                                where n.nodeObjectType = '9B5416FB-E72F-45A9-A07B-5A9A2709CE43'";

                            select.createChildren = true;
                            select.childKey = "propertyAlias";
                            select.childFields = new List<string>() { "propertyAlias", "propertyName", "propertyDbType", "propertyControlType" };

                            break;
                    }
                    break;

                case DbCompareItem.MemberGroup:
                    select.linkItem = LinkItem.MemberGroup;
                    // The node text doubles as pairing key and link id, so member group links
                    // carry the group's name rather than a numeric id.
                    select.linkIdField = "text";

                    select.key = "text";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                        case DbCompareLevel.NameProperties:
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "text" };
                            select.select = @"select text from umbracoNode n where n.nodeObjectType = '366E63B9-880F-4E13-A61C-98069B029728'";
                            break;
                    }
                    break;
                 
                // Pairs data types by node text. At the deepest level each pre-value row becomes a
                // child keyed by its raw value, which goes through the numeric-stripping rules on
                // the way in.
                case DbCompareItem.DataType:
                    select.linkItem = LinkItem.DataType;
                    select.linkIdField = "id";

                    select.key = "text";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "text" };
                            select.select = @"select n.id, n.text, dbtype, controlid from cmsdatatype dt join umbraconode n on dt.nodeid=n.id";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "text", "dbtype", "controlid" };
                            select.select = @"select n.id, n.text, dbtype, controlid from cmsdatatype dt join umbraconode n on dt.nodeid=n.id";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "text", "dbtype", "controlid" };
                            //this preValue key field is used for preValue types like RelatedLinks where each item in this delimited field
                            //has value|value2 format - we want to compare the relation of the first column before the delimiter, but allow 
                            //the key to have the varying value after the delimiter
                            select.select = @"select n.id, n.text, dbtype, controlid, preValue.value as " + preValueFieldName
                                                + @"
                                                ,case when charindex('|', preValue.value) = 0 then preValue.value else substring(preValue.value, 0, charindex('|', preValue.value)) end as preValueKey
                                                from cmsdatatype dt join umbraconode n on dt.nodeid=n.id
                                                left outer join cmsDataTypePreValues preValue on preValue.dataTypeNodeId = dt.nodeId";
                            select.createChildren = true;
                            select.childKey = preValueFieldName;
                            // Marks child keys for delimiter handling in
                            // GetValuesFromTableBySelect, which sets KeyContainsDelimeter for
                            // CompareDetails' single-child pairing.
                            select.childKeyContainsDelimiter = true;
                            select.childFields = new List<string>() { preValueFieldName };
                            break;
                    }
                    break;

                case DbCompareItem.Dictionary:
                    select.linkItem = LinkItem.Dictionary;
                    select.linkIdField = "pk";

                    // The column is named key, which is a reserved word, so the SQL here writes
                    // d.[key] by hand. Children are one per language id and carry the translated
                    // value.
                    select.key = "key";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "key" };
                            select.select = @"select d.pk, d.[key], p.[key] as parentKey from cmsdictionary d left outer join cmsDictionary p on d.parent = p.id";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "key", "parentKey" };
                            select.select = @"select d.pk, d.[key], p.[key] as parentKey from cmsdictionary d left outer join cmsDictionary p on d.parent = p.id";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "key", "parentKey" };
                            select.select = @"select d.pk, d.[key], p.[key] as parentKey, l.languageid, l.value from cmsdictionary d left outer join cmsDictionary p on d.parent = p.id left outer join cmsLanguageText l on d.id = l.uniqueid";
                            select.createChildren = true;
                            select.childKey = "languageid";
                            select.childFields = new List<string>() { "languageid", "value" };
                            break;
                    }
                    break;

                case DbCompareItem.Template:
                    select.linkItem = LinkItem.Template;
                    select.linkIdField = "nodeId";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "alias" };
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "alias", "parentAlias" };
                            break;
                        case DbCompareLevel.NamePropertiesChildren:
                            select.fields = new List<string>() { "alias", "parentAlias", "design" };
                            break;
                    }
                    // One query serves all three levels. Only the field list decides how much of
                    // the row is compared, and the design column is compared as a single exact
                    // string at the deepest level.
                    select.select = @"select t.nodeId, t.alias, t.design, p.alias as 'parentAlias' from cmsTemplate t left outer join cmsTemplate p on t.master = p.nodeid";
                    break;

                case DbCompareItem.Macro:
                    select.linkItem = LinkItem.Macro;
                    select.linkIdField = "Id";

                    select.key = "macroAlias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            // At the Name level, Compare checks only the key, so the id listed
                            // here is stored in DataValues without being compared.
                            select.fields = new List<string>() { "id", "macroAlias" };
                            select.select = @"select m.id, m.macroAlias from cmsmacro m";
                            break;
                        case DbCompareLevel.NameProperties:
                            select.fields = new List<string>() { "macroAlias", "macroxslt", "macroscripttype"
                                ,"macroScriptAssembly","macroPython","macroUseInEditor"
                                ,"macroRefreshRate","macroCacheByPage","macroCachePersonalized"
                                ,"macroDontRender"
                            };
                            // The query selects every column, so each listed field must exist as a
                            // column in the cmsmacro table, or reading the row fails.
                            select.select = @"select m.* from cmsmacro m";
                            break;
                        case DbCompareLevel.NamePropertiesChildren:                            
                            select.fields = new List<string>() { "macroAlias", "macroxslt", "macroscripttype"
                                ,"macroScriptAssembly","macroPython","macroUseInEditor"
                                ,"macroRefreshRate","macroCacheByPage","macroCachePersonalized"
                                ,"macroDontRender"
                            };
                            // One child per macro property, keyed by property alias. A macro with
                            // no properties still gets one child with an empty key.
                            select.select = @"select m.*, mp.macropropertyalias from cmsmacro m left outer join cmsmacroproperty mp on m.id = mp.macro";
                            select.childKey = "macropropertyalias";
                            select.childFields = new List<string>() { "macropropertyalias" };
                            select.createChildren = true;
                            break;
                    }
                    break;

                case DbCompareItem.RelationType:
                    select.linkItem = LinkItem.RelationType;
                    select.linkIdField = "Id";

                    select.key = "alias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "alias" };
                            break;
                        case DbCompareLevel.NameProperties:
                        case DbCompareLevel.NamePropertiesChildren:

                            select.fields = new List<string>() { "alias", "parentObjectType", "childObjectType"
                                , "dual" };
                            break;
                    }
                    // The query selects every column of umbracoRelationType, and the
                    // NameProperties and NamePropertiesChildren levels share the same four fields,
                    // so no children are ever built for relation types.
                    select.select = @"select * from umbracoRelationType";
                    break;

                case DbCompareItem.Package:
                    // Package sets no link kind or link id field, so its rows carry no LinkId.
                    // Rows whose treeHandlerAssembly equals 'umbraco' are left out by the SQL.
                    select.key = "treeAlias";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "treeAlias" };
                            break;
                        case DbCompareLevel.NameProperties:
                        case DbCompareLevel.NamePropertiesChildren:

                            select.fields = new List<string> { "treeAlias", "treeTitle", 
                                "treeHandlerAssembly", "treeHandlerType" };
                            break;
                    }
                    select.select = @"select * from umbracoapptree where treeHandlerAssembly <> 'umbraco' ";
                    break;

                case DbCompareItem.Language:
                    select.linkItem = LinkItem.Language;
                    select.linkIdField = "Id";

                    // Languages are paired by ISO code, so two databases with different ids for
                    // the same code still match.
                    select.key = "languageISOCode";
                    switch (compareLevel)
                    {
                        case DbCompareLevel.Name:
                            select.fields = new List<string>() { "languageISOCode" };
                            break;
                        case DbCompareLevel.NameProperties:
                        case DbCompareLevel.NamePropertiesChildren:

                            select.fields = new List<string>() { "languageISOCode", "languageCultureName" };
                            break;
                    }
                    select.select = @"select * from umbracoLanguage";
                    break;
            }

            return select;
        }

        /// <summary>
        /// Builds a back-office edit URL for an item. Local links have no server prefix and so
        /// start with "/umbraco/". For example, a DocType with id 1050 gives
        /// "/umbraco/umbraco.aspx?app=settings&amp;rightAction=settings%2FeditNodeTypeNew&amp;id=1050#settings".
        /// </summary>
        public static string GetLinkUrl(LinkItem linkItem, object id, bool remote)
        {
            string returnValue = string.Empty;
            string serverUrl = string.Empty;
            if (remote)
            {
                // The remote prefix comes from uDbCompareCMSNode.GetHref for the current request's
                // node id, so remote links depend on the "id" query value.
                serverUrl = uDbCompareCMSNode.GetHref(nodeId);
                Uri serverUrlUri = null;
                // A missing or unparseable remote address gives an empty link instead of a
                // relative one that would point at the local server.
                if (string.IsNullOrEmpty(serverUrl) || !Uri.TryCreate(serverUrl, UriKind.RelativeOrAbsolute, out serverUrlUri))
                    return string.Empty;
            }

            // Link kinds without a case here, such as Unknown, get an empty string. The id is
            // written with its default string form and is not URL-encoded.
            switch (linkItem)
            {
                case LinkItem.Content:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=content&rightAction=editContent&id={1}#content", serverUrl, id);
                    break;
                case LinkItem.DocType:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=settings&rightAction=settings%2FeditNodeTypeNew&id={1}#settings", serverUrl, id);
                    break;
                case LinkItem.Template:
                    returnValue = string.Format("{0}/umbraco/settings/editTemplate.aspx?templateID={1}", serverUrl, id);
                    break;
                case LinkItem.DataType:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=developer&rightAction=developer%2Fdatatypes%2FeditDataType&id={1}#developer", serverUrl, id);
                    break;
                case LinkItem.Dictionary:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=settings&rightAction=settings%2FEditDictionaryItem&id={1}#settings", serverUrl, id);
                    break;
                case LinkItem.Macro:
                    returnValue = string.Format("{0}/umbraco/developer/macros/editMacro.aspx?macroID={1}", serverUrl, id);
                    break;
                case LinkItem.MediaType:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=settings&rightAction=settings%2FeditMediaType&id={1}#settings", serverUrl, id);
                    break;
                case LinkItem.MemberGroup:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=member&rightAction=members%2FeditMemberGroup&id={1}#member", serverUrl, id);
                    break;
                case LinkItem.MemberType:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=member&rightAction=members%2FeditMemberType&id={1}#member", serverUrl, id);
                    break;
                case LinkItem.RelationType:
                    returnValue = string.Format("{0}/umbraco/plugins/RelationTypes/EditRelationType.aspx?id={1}#developer", serverUrl, id);
                    break;
                case LinkItem.Language:
                    returnValue = string.Format("{0}/umbraco/umbraco.aspx?app=settings&rightAction=settings%2FeditLanguage&id={1}#settings", serverUrl, id);
                    break;
            }

            return returnValue;
        }
        #endregion
    }
}
