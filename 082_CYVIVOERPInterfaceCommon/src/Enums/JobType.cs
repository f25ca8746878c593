/*
 * Identifies each interface job. GetDownloadJobTime keys per-job download times by it, and the
 * download controllers write it into every log. Each member has an explicit value, so adding
 * members does not shift existing ones.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Enums
{
    /// <summary>
    /// 接口任务类型（下载任务的时间戳与日志按此区分）
    /// </summary>
    public enum JobType
    {
        [Label("组织下载")] BaseEnterprise = 0,
        [Label("财务收货下载")] BaseFinAsn = 1,
        [Label("人员下载")] BasePerson = 2,
        [Label("删除")] DEL = 3,
        [Label("物料下载")] DbItem = 4,
        [Label("委外用料清单下载")] DbOutSourceItemBill = 5,
        [Label("交货计划下载")] DeliveryPlan = 6,
        [Label("工单下载")] DownLoadWorkOrderInfJob = 7,
        [Label("工单工艺路线下载")] DownLoadWorkOrderRoutingInfJob = 8,
        [Label("客户下载")] DownloadCustomerInfo = 9,
        [Label("其他入库单下载")] DownloadOtherAsnInfJob = 10,
        [Label("委外入库单下载")] DownloadOutsourceAsnInfJob = 11,
        [Label("供应商下载")] DownloadSupplierInfo = 12,
        [Label("直接调拨单下载")] DownloadTransDirect = 13,
        [Label("调拨申请单下载")] DownloadTransRequestInf = 14,
        [Label("单位下载")] DownloadUnitInfo = 15,
        [Label("仓库下载")] DownloadWarehouseInfo = 16,
        [Label("工单BOM下载")] DownloadWorkOrderBom = 17,
        /// <summary>
        /// Identifiers may be Chinese text, and ToString returns them as written.
        /// </summary>
        [Label("ERP工艺路线下载")] ERP工艺路线下载 = 18,
        [Label("ERP来料检验单下载")] ERP来料检验单下载 = 19,
        [Label("ERP采购订单下载")] ERP采购订单下载 = 20,
        [Label("门户物料包装规则下载")] ITEM_PACK_RULE_PORTAL = 21,
        [Label("门户物料下载")] Item = 22,
        [Label("生产领料单下载")] M_DownloadWorkFeedSO = 23,
        [Label("门户标签转业务")] PORTAL_PACK_LABEL_INF_TO_BUSINESS = 24,
        /// <summary>
        /// SaveBusinessData stores builderJobType.ToString() as the log's DataKey. The member name,
        /// not its Label, appears there, and renaming a member changes that text.
        /// </summary>
        [Label("门户标签转业务(生成)")] PORTAL_PACK_LABEL_INF_TO_BUSINESS_BUILDER = 25,
        [Label("门户采购订单下载")] PORTAL_PO = 26,
        [Label("其他出库单下载")] P_DownloadOtherOutSO = 27,
        [Label("委外用料下载")] P_DownloadOutFeedItemInf = 28,
        [Label("委外领料单下载")] P_DownloadOutWorkFeedSO = 29,
        [Label("销售出库单下载")] P_DownloadSaleOutSO = 30,
        [Label("工序下载")] ProcessInfo = 31,
        [Label("产品系列下载")] ProductFamily = 32,
        [Label("安全信息下载")] Security = 33,
    }
}
