using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 组批类型
    /// </summary>
    public enum ProcessType
    {
        /// <summary>
        /// 组合
        /// </summary>
        [Label("组合")]
        Group = 0,
        Stack = Group,


        /// <summary>
        /// 拆解
        /// </summary>
        [Label("拆解")]
        Dismantle = 1,

        /// <summary>
        /// 批次转换
        /// </summary>
        [Label("批次转换")]
        TransformLot = 2,

        /// <summary>
        /// 物料转换
        /// </summary>
        [Label("物料转换")]
        TransformItem = 3
    }


}
