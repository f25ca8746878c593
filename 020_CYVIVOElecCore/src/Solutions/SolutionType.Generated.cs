/*
 * Kind of solution, a feeder station table or a placement program.
 */
namespace CYVIVO.Elec.Core.Solutions
{
    using CYVIVO.ObjectModel;

    public enum SolutionType
    {
        [CYVIVO.ObjectModel.Label("料站表")]
        Feeding = 5,

        [CYVIVO.ObjectModel.Label("贴片程序")]
        Program = 10,
    }
}
