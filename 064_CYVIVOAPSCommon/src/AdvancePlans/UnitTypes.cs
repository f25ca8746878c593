using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// 单位，“SAM”、“标准件”、“单位”
    /// </summary>
    public enum UnitTypes
    {
        // 工时
        SAM,
        // 标准件
        StandardPiece,
        // 件、个
        Rice,
        EQP,
        KPC,
        PCE,
    }

}
