/*
 * Outcome for one compared value; SetCell and SetCellColour map each to a colour.
 */
namespace Our.Umbraco.uDbCompare
{
    public enum DbCompareMatch
    {
        Matching,
        NonMatching,
        Missing
    }
}
