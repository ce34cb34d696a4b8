/*
 * Names four comparison options: full, left, right and difference.
 */
namespace Our.Umbraco.uDbCompare
{
    public enum DbCompareOptions
    {
        Full,
        Left,
        Right,
        Difference
    }
}
