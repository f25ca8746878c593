using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 生产通知单提交状态
    /// </summary>
    public enum ProdNoteSubmitState
    {
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        New = 0,

        /// <summary>
        /// 未提交
        /// </summary>
        [Label("未提交")]
        NotSubmit = 1,

        /// <summary>
        /// 待提交
        /// </summary>
        [Label("待提交")]
        ToBeSubmit = 2,

        /// <summary>
        /// 待草丝工艺审核
        /// </summary>
        [Label("待草丝工艺审核")]
        ToBeSilkTechAudit = 3,

        /// <summary>
        /// 待指定批次
        /// </summary>
        [Label("待指定批次")]
        ToBeAppointLot = 4,

        /// <summary>
        /// 待完工
        /// </summary>
        [Label("待完工")]
        ToBeFinished = 5,

        /// <summary>
        /// 待检验
        /// </summary>
        [Label("待检验")]
        WaitCheck = 6,

        /// <summary>
        /// 待上传
        /// </summary>
        [Label("待上传")]
        SubmitForUpload = 7,

        /// <summary>
        /// 已完工
        /// </summary>
        [Label("已完工")]
        Finished = 8,

        /// <summary>
        /// 已报废
        /// </summary>
        [Label("已报废")]
        Scrapped = 9,
    }
}
