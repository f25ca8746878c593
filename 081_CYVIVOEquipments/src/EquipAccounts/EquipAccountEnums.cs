/*
 * Enums for equipment ledger records: the machine type by process, and whether an item is fitted,
 * with its origin when it is.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipAccounts
{
    public enum ConfigurationType
    {
        [Label("拉丝机")]
        WireDrawing,

        [Label("曲丝机")]
        Winding,

        [Label("加捻机")]
        Twisting,

        [Label("簇绒机")]
        Tufting,

        [Label("背胶机")]
        BackGlue
    }

    /// <summary>
    /// The values run from N=0 and Y=1 through to China=2 and Import=3.
    /// </summary>
    public enum ConfiguredStatus
    {
        [Label("无")]
        N,

        [Label("有")]
        Y,

        [Label("有(国产)")]
        China,

        [Label("有(进口)")]
        Import
    }
}
