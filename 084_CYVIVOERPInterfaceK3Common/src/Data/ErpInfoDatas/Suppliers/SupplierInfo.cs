/*
 * Holds one supplier record as string properties, with no logic of its own.
 */
namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Suppliers
{
    public class SupplierInfo
    {
        /// <summary>
        /// 供应商id
        /// </summary>
        public string FSupplierId { get; set; }

        public string FNumber { get; set; }

        public string FName { get; set; }

        public string FShortName { get; set; }

        public string FSupplierClassify__FNumber { get; set; }

        /// <summary>
        /// Kept as the raw text of the query result, so any comparison must use that exact text.
        /// </summary>
        public string FForbidStatus { get; set; }

        /// <summary>
        /// 采购洗单
        /// </summary>
        public string F_evtatro_CGXD__FNumber { get; set; }
    }
}
