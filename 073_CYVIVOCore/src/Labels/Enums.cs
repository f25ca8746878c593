using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Labels
{
    /// <summary>
    /// 标签状态
    /// </summary>
    public enum SNState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Created = 10,

        /// <summary>
        /// 入库
        /// </summary>
        [Label("入库")]
        InStorage = 20,
        
        /// <summary>
        /// 出库
        /// </summary>
        [Label("出库")]
        OutStorage = 30,

        /// <summary>
        /// 分配
        /// </summary>
        [Label("分配")]
        Assign = 40,
        
        /// <summary>
        /// 待退
        /// </summary>
        [Label("待退")]
        Returned = 50,

        /// <summary>
        /// 冻结
        /// </summary>
        [Label("冻结")]
        Frozen = 60,

    }

    /// <summary>
    /// 库存状态
    /// </summary>
    public enum OnhandState
    {
        /// <summary>
        /// 未质检
        /// </summary>
        [Label("未质检")]
        None = 1,

        /// <summary>
        /// 合格
        /// </summary>
        [Category("RESULT")]
        [Label("合格")]
        Ok = 10,

        /// <summary>
        /// 不合格
        /// </summary>
        [Category("RESULT")]
        [Label("不合格")]
        Ng = 20
    }
}
