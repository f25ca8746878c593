/*
 * Checks the lot attributes of ASNs entered through the supplier portal, on add and update.
 * Validate walks the PendingReceipt details of a ManualWeb ASN and loads each item's batch program
 * details. It skips items that have none and are not batch managed. ValidateLotAttDatas then goes
 * through eleven LotAtt fields. For each field whose input flag is Feasible, ValidateLotAttData
 * passes the value, the item code and the field name to AsnController.ValidateLotAttribute. An
 * empty program list is raised as a ValidationException instead of being set on
 * e.BrokenDescription, which stops the walk at that detail.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Serialization;
using CYVIVO.Services;
using System.ComponentModel;
using System.Linq;
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Logging;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("ASN供应商门户检验批次属性")]
    [Description("ASN供应商门户检验批次属性")]
    public class PtAsnLotRule : EntityRule<PtAsn>
    {
        public PtAsnLotRule()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        /// <summary>
        /// Each flag gates one attribute: IsProductDate gates LotAtt01, IsInvalidDate gates
        /// LotAtt02, IsProductBatch gates LotAtt04, and IsBatchArr05 to IsBatchArr12 gate LotAtt05
        /// to LotAtt12. LotAtt03 has no check here, and flags other than Feasible skip their
        /// attribute.
        /// </summary>
        private void ValidateLotAttDatas(PtAsnDetail p, EntityList<ItemBatchProgramDetail> itemBatchProgramDetailList)
        {
            if (p.IsProductDate == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt01, itemBatchProgramDetailList, "LotAtt01", p.ItemCode);
            }
            if (p.IsInvalidDate == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt02, itemBatchProgramDetailList, "LotAtt02", p.ItemCode);
            }
            if (p.IsProductBatch == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt04, itemBatchProgramDetailList, "LotAtt04", p.ItemCode);
            }
            if (p.IsBatchArr05 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt05, itemBatchProgramDetailList, "LotAtt05", p.ItemCode);
            }
            if (p.IsBatchArr06 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt06, itemBatchProgramDetailList, "LotAtt06", p.ItemCode);
            }
            if (p.IsBatchArr07 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt07, itemBatchProgramDetailList, "LotAtt07", p.ItemCode);
            }
            if (p.IsBatchArr08 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt08, itemBatchProgramDetailList, "LotAtt08", p.ItemCode);
            }
            if (p.IsBatchArr09 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt09, itemBatchProgramDetailList, "LotAtt09", p.ItemCode);
            }
            if (p.IsBatchArr10 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt10, itemBatchProgramDetailList, "LotAtt10", p.ItemCode);
            }
            if (p.IsBatchArr11 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt11, itemBatchProgramDetailList, "LotAtt11", p.ItemCode);
            }
            if (p.IsBatchArr12 == InputType.Feasible)
            {
                ValidateLotAttData(p.LotAtt12, itemBatchProgramDetailList, "LotAtt12", p.ItemCode);
            }
        }

        private void ValidateLotAttData(object attribute, EntityList<ItemBatchProgramDetail> itemBatchProgramDetailList, string lot, string itemCode)
        {
            // Reached for a batch-managed item with no program details as soon as one of its flags
            // is Feasible; if no flag is Feasible, such an item passes without error.
            if (itemBatchProgramDetailList.Count == 0)
            {
                throw new ValidationException("物料编号[{0}]有设置批次管理属性,未维护批次方案!".L10nFormat(itemCode));
            }
            AppRuntime.Service.Resolve<AsnController>().ValidateLotAttribute(attribute, itemCode, itemBatchProgramDetailList, lot);
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var asn = entity as PtAsn;
            //供应商门户，不用管非待收货状态的明细
            if (asn != null && asn.AsnSource ==AsnSource.ManualWeb && asn.AsnDetailList != null)
            {
                // Runs one batch-program lookup per pending detail, so 20 pending lines make 20
                // lookups. Stock data is fetched only for lines whose list is empty, because &&
                // stops at the first false operand.
                asn.AsnDetailList.Where(p => p.AsnState == AsnState.PendingReceipt).ForEach(p => {
                   var itembatchprogram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(p.ItemId);
                    // The list is also empty for items not batch managed; they have nothing to check.
                    var itemExt = AppRuntime.Service.Resolve<ItemExtController>();
                    // Example: an item with no program details whose stock data is batch managed
                    // is not skipped, so with a Feasible flag it reaches the throw in
                    // ValidateLotAttData.
                    if (itembatchprogram.Count == 0 && !itemExt.CheckIsBatch(itemExt.GetItemStockData(p.ItemId))) return;
                    ValidateLotAttDatas(p, itembatchprogram);
                });
            }
        }
    }

}
