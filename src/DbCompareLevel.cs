/*
 * Lists three comparison depths, from name only to name, properties and children.
 */
namespace Our.Umbraco.uDbCompare
{
    public enum DbCompareLevel
    {
        Name,
        NameProperties,
        NamePropertiesChildren
    }
}
