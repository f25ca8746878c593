using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 通知单卷号状态
    /// </summary>
    public enum ProdNoteVolumeState
    {
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        Created = 0,

        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Finish = 1,
    }
}
