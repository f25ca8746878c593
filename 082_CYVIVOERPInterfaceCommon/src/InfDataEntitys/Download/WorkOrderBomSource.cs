using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 工单Bom来源
    /// </summary>
    public enum WorkOrderBomSource
    {
        /// <summary>
        /// Erp Bom
        /// </summary>
        [Label("ERP")] Erp=0,
        /// <summary>
        /// 产品Bom
        /// </summary>
        [Label("产品BOM")] ProductBom=1
    }
}
