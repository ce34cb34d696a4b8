/*
 * Enumerates the kinds of Umbraco definitions a comparison can target; detail.aspx parses one from
 * the query string by name.
 */
namespace Our.Umbraco.uDbCompare
{
    public enum DbCompareItem
    {
        MediaTypeStructure,
        MediaTypeProperty,
        DocTypeTemplate,
        DocTypeStructure,
        DocTypeProperty,
        DataType,
        RelationType,
        Template,
        Dictionary,
        Macro,
        MemberType,
        MemberGroup,
        Package,
        Language
    }
}
