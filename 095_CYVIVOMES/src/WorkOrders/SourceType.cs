using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单、工单BOM的数据来源
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// 默认
        /// </summary>
        [Label("默认")]
        Default = 0,

        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        Create = 1,

        /// <summary>
        /// TOP层
        /// </summary>
        [Label("TOP层")]
        TOP = 2,

        /// <summary>
        /// 公共
        /// </summary>
        [Label("公共")]
        Public = 3,

        /// <summary>
        /// 手工
        /// </summary>
        [Label("手工")]
        Manu = 4,

        /// <summary>
        /// 预排产
        /// </summary>
        [Label("预排产")]
        PrePlanning = 5,

        /// <summary>
        /// 配方接收
        /// </summary>
        [Label("配方接收")]
        RecipeReceive = 6,

        /// <summary>
        /// 成品入库
        /// </summary>
        [Label("成品入库")]
        FinishProductIn = 7,

        /// <summary>
        /// 服务端（ERP）下发
        /// </summary>
        [Label("ERP")]
        SERVER = 8,

        /// <summary>
        /// 本地（同新建）
        /// </summary>
        Local = Create,
    }
}
