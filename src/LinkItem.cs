/*
 * Kinds of Umbraco item a result link can point to; Unknown is first, so it is the default value.
 */
namespace Our.Umbraco.uDbCompare
{
    public enum LinkItem
    {
        Unknown,
        Content,
        Template,
        DocType,
        MediaType,
        Dictionary,
        Macro,
        MemberType,
        MemberGroup,
        RelationType,
        DataType,
        Language
    }
}
