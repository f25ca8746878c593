using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.MrpDatas
{
    /// <summary>
    /// 生成方式
    /// </summary>
    public enum CreateType
    {
        /// <summary>
        /// 录入
        /// </summary>
        [Label("录入")]
        Manual = 0,

        /// <summary>
        /// 补充单
        /// </summary>
        [Label("补充单")]
        Replenish = 10,

        /// <summary>
        /// 补投单，半成品补投单
        /// </summary>
        [Label("补投单")]
        WipReplenish = 20,
        AssignQtyNotEnough = 21,
        Default = 22,
        JIT = 23,
        MRP = 24,
        NetCalculate = 25,
        SysCreate = 26,
        System = 27,
    }
}
