using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点单状态
    /// </summary>
    public enum CountState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0, Initialize = Create,

        /// <summary>
        /// 审批
        /// </summary>
        [Label("审批")]
        Audit = 10,

        /// <summary>
        /// 部分盘点
        /// </summary>
        [Label("部分盘点")]
        PartCount = 30,

        /// <summary>
        /// 已盘点
        /// </summary>
        [Label("已盘点")]
        FinishCount = 40,

        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finished = 50,
        Finish = Finished,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 60,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        取消 = 70,

    }
}
