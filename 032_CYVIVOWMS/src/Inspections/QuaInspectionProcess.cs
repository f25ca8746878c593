/*
 * Gives the disposition of an inspection result: concession (0), return (1) or sorting (2).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Inspections
{
    public enum QuaInspectionProcess
    {
        [LabelAttribute("特采")]
        SpecialMining = 0,
        [LabelAttribute("退货")]
        Return = 1,
        [LabelAttribute("挑选")]
        Choose = 2,
    }
}
