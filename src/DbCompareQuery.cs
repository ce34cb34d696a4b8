using System.Collections.Generic;

namespace Our.Umbraco.uDbCompare
{
    /// <summary>
    /// The select run against each database, with the key, the compared fields and, when children
    /// are built, the child key and fields read from the same rows.
    /// </summary>
    public struct DbCompareQuery
    {
        public string key;
        public List<string> fields;
        public string select;
        public string linkIdField;
        public LinkItem linkItem;
        public bool createChildren;
        public string childKey;
        public List<string> childFields;
        public bool childKeyContainsDelimiter;
    }
}
