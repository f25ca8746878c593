/*
 * Runs before an AllocateAsnDetail insert or update is saved, and sets and checks its lot code;
 * deletes pass through untouched. If Lot still holds the name of LotProperty itself, AsnService
 * generates a code from the detail, the supplier code and the ASN id. On update, the stored row is
 * read back as an AsnDetail. If the item's batch program uses production lots and LotAtt04 has
 * changed, Lot follows the new LotAtt04, or is generated again when LotAtt04 is empty. Last, any
 * lot other than "LotDefault" is checked against the other details of the same ASN.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("调拨入库收货明细保存前事件")]
    [Description("调拨入库收货明细保存前生成批次编码")]
    public class AllocateAsnDetailSubmitting : OnSubmitting<AllocateAsnDetail>
    {
        protected override void Invoke(AllocateAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                #region 批次号生成规则
                // Lot is compared with the property's registered name, which serves as the marker
                // for a lot that has not yet been assigned.
                if (entity.Lot == AllocateAsnDetail.LotProperty.Name)
                {
                    // A missing supplier gives an empty supplier code rather than a null
                    // reference, and the code is still generated.
                    var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot=AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                }
                if (e.Action == SubmitAction.Update)
                {
                    // The saved version is loaded by Id, so the LotAtt04 comparison below is
                    // against what is in storage, not against edits made earlier in this request.
                    var entityOld = RF.GetById<AsnDetail>(entity.Id);
                    var itemBatchController = AppRuntime.Service.Resolve<ItemBatchProgramController>();
                    var batchProgram = itemBatchController.GetItemBatchProgram(entityOld.ItemId);
                    if (batchProgram != null && batchProgram.IsProductLot && entity.LotAtt04 != entityOld.LotAtt04)
                    {
                        if (entity.LotAtt04.IsNotEmpty())
                        {
                            // For production-lot items, a non-empty LotAtt04 becomes the lot code
                            // directly. This replaces any code generated in the placeholder step
                            // above.
                            entity.Lot = entity.LotAtt04;
                        }
                        else
                        {
                            var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);

                        }
                    }
                }
                #endregion
                //当批次号不为LotDefault的时候验证批次依据是否相同
                if (entity.Lot != "LotDefault")
                {
                    // Details of the parent ASN are filtered with OfType, so only BaseAsnDetail
                    // items are passed to CheckLotItem.
                    var details = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, details, entity);
                }
            }
        }
    }
}
