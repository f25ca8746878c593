using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.SupplyOnways
{
    /// <summary>
    /// 供应来源类型
    /// </summary>
    public enum SupplyType
    {
        /// <summary>
        /// 采购单
        /// </summary>
        [Label("采购单")]
        PO = 0,

        /// <summary>
        /// 请购单
        /// </summary>
        [Label("请购单")]
        REQ = 1,

        /// <summary>
        /// 待检验
        /// </summary>
        [Label("待检验")]
        INSPECTING = 2,

        /// <summary>
        /// 待入库
        /// </summary>
        [Label("待入库")]
        RECEIVING = 3,
    }
}
