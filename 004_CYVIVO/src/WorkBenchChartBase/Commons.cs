/*
 * Declares an empty internal class, Commons, with no members.
 */
namespace WorkBenchChartBase
{
    internal class Commons
    {
    }
}
