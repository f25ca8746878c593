using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 需求明细过滤
    /// </summary>
    public interface IMrpDemandDetailFilter : IMrpFilter<DemandDetailInfo>
    {
    }

    /// <summary>
    /// 供应过滤
    /// </summary>
    public interface IMrpSupplyFilter : IMrpFilter<SupplyInfo>
    {
    }

    /// <summary>
    /// 需求明细排序
    /// </summary>
    public interface IMrpDemandDetailSorting : IMrpSorting<DemandDetailInfo>
    {
    }

    /// <summary>
    /// 供应排序
    /// </summary>
    public interface IMrpSupplySorting : IMrpSorting<SupplyInfo>
    {
    }
}
