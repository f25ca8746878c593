using System.Linq;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.Common.MrpDatas
{
    /// <summary>
    /// 需求数据
    /// </summary>
    public class DemandData : BaseData
    {
        /// <summary>
        /// 需求Id
        /// </summary>
        public double DemandId { get; set; }

        /// <summary>
        /// 需求类型
        /// </summary>
        [Expression("需求类型", 7, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public DemandType DemandType { get; set; }

        /// <summary>
        /// 产生需求的原因
        /// </summary>
        public CreateType CreateType { get; set; }

        /// <summary>
        /// 需求状态
        /// </summary>
        public DemandState DemandState { get; set; }

        /// <summary>
        /// 临时分配量
        /// </summary>
        public decimal tempAssignQuantity { get; set; }

        /// <summary>
        /// 树状图的父节点Id
        /// </summary>
        public double? TreePId { get; set; }

        /// <summary>
        /// 需求是否展开，用于查询
        /// </summary>
        public bool IsExpand { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DemandData()
        {
            // Demands start collapsed; this flag only drives query display, not the calculation.
            IsExpand = false;
        }
    }
}
