using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Reworks
{
    /// <summary>
    /// 返工（维修采集）的操作
    /// </summary>
    public enum ReworkOperate
    {
        /// <summary>
        /// 维修完成
        /// </summary>
        [Label("维修完成")]
        Repaired = 0,

        /// <summary>
        /// 维修采集绑定
        /// </summary>
        [Label("维修采集绑定")]
        RepairCollectionBundle = 1,
    }
}
