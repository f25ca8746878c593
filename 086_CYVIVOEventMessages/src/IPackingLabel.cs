using CYVIVO.Domain;
using CYVIVO.Domain.Query;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 包装标签对外接口
    /// </summary>
    public interface IPackingLabel
    {
        /// <summary>
        /// 在库序列号（包装标签明细）视图查询：序列号、标签、物料、库位、批次、批次库存、销售单号与客户
        /// </summary>
        IQuery GetPackingLabelSnQuery();
    }
}
