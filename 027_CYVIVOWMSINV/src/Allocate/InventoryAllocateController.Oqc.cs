/*
 * Builds direct allocation bills from barcodes for three QMS cases: customer bills,
 * stock-inspection release and outbound-inspection release. Each public method only delegates to
 * CreateDirectAllocateBill with source type QMS and a remark string. The two inspection paths
 * share the remark built by InspRemark.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// OQC（客户单、出库检/滞库检放卷）按条码直接生成分配单：条码原仓预留
    /// </summary>
    public partial class InventoryAllocateController
    {
        /// <summary>
        /// 客户单：将其他仓库的成品按条码预留
        /// </summary>
        /// <param name="billNo">客户单号</param>
        /// <param name="contractNo">合同号</param>
        /// <param name="sns">条码</param>
        public virtual EntityList<InventoryAllocate> CreateDirectAllocateBill4CustomerBill(string billNo, string contractNo, List<string> sns)
        {
            // The customer bill number is the source bill number, and no transaction name is
            // passed, so the remark carries only the contract number.
            return CreateDirectAllocateBill(sns, null, null, null, billNo, SourceType.QMS, "合同号:" + contractNo);
        }

        /// <summary>
        /// 滞库检放卷：按条码生成分配单
        /// </summary>
        /// <param name="outboundNo">出库检验单号</param>
        /// <param name="contractNo">合同号</param>
        /// <param name="inspNo">原库存检验单号</param>
        /// <param name="sns">条码</param>
        /// <param name="isExtraPumping">是否抽卷</param>
        /// <param name="transactionName">单据小类名称（放卷类型）</param>
        /// <param name="isCustExtraPumping">是否客户抽卷</param>
        public virtual EntityList<InventoryAllocate> CreateDirectAllocateBill4Insp(string outboundNo, string contractNo, string inspNo, List<string> sns,
            bool isExtraPumping, string transactionName, bool isCustExtraPumping = false)
        {
            return CreateDirectAllocateBill(sns, transactionName, null, null, outboundNo, SourceType.QMS,
                InspRemark(contractNo, inspNo, isExtraPumping, isCustExtraPumping));
        }

        /// <summary>
        /// 出库检放卷：按条码生成分配单
        /// </summary>
        public virtual EntityList<InventoryAllocate> CreateDirectAllocateBill4OutInsp(string outboundNo, string contractNo, string inspNo, List<string> sns,
            bool isExtraPumping, string transactionName, bool isCustExtraPumping = false)
        {
            // This is the same call as the stock-inspection path; the two differ only in which
            // entry point the caller uses.
            return CreateDirectAllocateBill(sns, transactionName, null, null, outboundNo, SourceType.QMS,
                InspRemark(contractNo, inspNo, isExtraPumping, isCustExtraPumping));
        }

        private static string InspRemark(string contractNo, string inspNo, bool isExtraPumping, bool isCustExtraPumping)
        {
            var remark = "合同号:" + contractNo + ";检验单号:" + inspNo;
            // isCustExtraPumping matters only when isExtraPumping is true. For example, contractNo
            // "C1", inspNo "I1", true and false gives "合同号:C1;检验单号:I1;抽卷".
            if (isExtraPumping) remark += isCustExtraPumping ? ";客户抽卷" : ";抽卷";
            return remark;
        }
    }
}
