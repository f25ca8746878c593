/*
 * Checks, for production weighing, whether a note's labels now exceed the note quantity and
 * whether an item has an inspection standard. The validation returns an empty string when nothing
 * is wrong, and otherwise throws or returns the message, depending on returnTip.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Logging;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.QMS.Standards;
using CYVIVO.Services;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 生产称重用到的检验需求与标签数量合计校验
    /// </summary>
    public partial class SilkWorkOrderController
    {
        /// <summary>
        /// 物料检验需求服务
        /// </summary>
        private ItemInspectionNeedService GetInvService()
        {
            return AppRuntime.Service.Resolve<ItemInspectionNeedService>();
        }

        /// <summary>
        /// 通知单的有效标签数量合计超过通知单数量时：returnTip 为 true 返回提示，否则不允许提交
        /// </summary>
        protected virtual string ValidateVolumeSumQty(ItemLabel itemLabel, ProductionNote productionNote, bool returnTip)
        {
            if (productionNote == null) return string.Empty;
            // Only labels of the same note number and business type count, and cancelled ones are
            // excluded; rows are loaded into memory before summing.
            var sumQty = Query<ItemLabel>().Where(p => p.ProductionNoteNo == productionNote.No && p.BusinessType == itemLabel.BusinessType && p.LabelStatus != LabelStatus.Canceled)
                .ToList().Sum(p => p.Qty);
            // Equal totals pass: labels of 60 and 40 against a note of 100 return empty, while 60
            // and 50 produce the message.
            if (sumQty <= productionNote.Qty) return string.Empty;
            var msg = "通知单[{0}]的标签数量合计{1}已超过通知单数量{2}。".L10nFormat(productionNote.No, sumQty, productionNote.Qty);
            if (!returnTip) throw new ValidationException(msg);
            return msg;
        }
    }

    /// <summary>
    /// 物料检验需求：物料有检验标准才需检验
    /// </summary>
    public class ItemInspectionNeedService : DomainController
    {
        /// <summary>
        /// 物料是否需要检验；不需要且 isLog 时记日志（标签没有检验结果，物料也未维护检验标准）
        /// </summary>
        public virtual bool CheckItemInspectionNeed(int? invOrg, double itemId, string itemType, string supplierCode, bool isLog)
        {
            // The item only needs one standard row; invOrg and itemType are used only in the log
            // text.
            var need = Query<ItemInspectionStandard>().Where(p => p.ItemId == itemId).Count() > 0;
            if (!need && isLog)
                LogManager.Logger.Warn("组织[{0}]的{1}物料[{2}]标签没有检验结果，物料未维护检验标准。".L10nFormat(invOrg, itemType, itemId));
            return need;
        }
    }
}
