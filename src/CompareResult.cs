/*
 * Names three possible outcomes of comparing two items.
 */
namespace telriLio
{
    public enum CompareResult
    {
        Same,
        Modified,
        Different,
    }
}
