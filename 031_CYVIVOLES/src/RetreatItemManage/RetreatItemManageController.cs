using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.LES.RetreatItemManage
{
    /// <summary>
    /// 退料管理
    /// </summary>
    public class RetreatItemManageController : DomainController
    {
        /// <summary>
        /// 退料原因的快码组编码
        /// </summary>
        public const string ReturnReasonCatalogType = "RETURN_REASON";

        /// <summary>
        /// 快码中维护的退料原因
        /// </summary>
        public virtual EntityList<Catalog> GetReturnReasons()
        {
            return Resolve<CatalogController>().GetCatalogList(ReturnReasonCatalogType);
        }

        /// <summary>
        /// 退料扫描的物料标签：标签号、剩余数量、所在仓库库位、是否不良与工单
        /// </summary>
        public virtual ReturnSnData GetScanItemLabelInfo(string labelNo)
        {
            var label = Resolve<ItemLabelController>().GetItemLabel(labelNo)
                ?? throw new ValidationException("物料标签[{0}]不存在".L10nFormat(labelNo));
            return new ReturnSnData
            {
                Sn = label.Label,
                Qty = label.RemainQty,
                SourceWarehouseId = label.WarehouseId,
                SourceStorageLocationId = label.StorageLocationId,
                IsFail = !label.IsQualified,
                WoId = label.WorkOrderId,
                WoNo = label.WorkOrder?.No
            };
        }
    }
}
