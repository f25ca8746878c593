/*
 * Configures storage and validation for VMI ASN detail rows and hooks into their save step.
 * VmiAsnDetailConfig maps the entity to ASN_DTL, keeps extension properties out of the table, sets
 * two long text columns and rejects a repeated line number within one ASN on add or update.
 * VmiAsnDetailSubmitting runs before each submit: on insert or update it fills or regenerates the
 * lot code through AsnService and then has AsnService check lots across the ASN's details. On
 * delete it asks AsnService to recompute the linked purchase order detail.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    internal class VmiAsnDetailConfig : EntityConfig<VmiAsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules are added first so the duplicate check below is added to them rather
            // than replacing them.
            base.AddValidations(rules);

            // The key is the pair of AsnId and LineNo: two details of ASN 7 with line "10" fail,
            // while line "10" in ASN 7 and in ASN 8 both pass; the message goes through L10N for
            // localisation.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { VmiAsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty },
                MessageBuilder = o => "已经存在相同的行号".L10N(),
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }

        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property to ASN_DTL, so the DontMapColumn calls below
            // must come after it to take the listed properties back out.
            base.Meta.MapTable("ASN_DTL").MapAllProperties();
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            //扩展字段、不在数据库中映射
            Meta.Property(VmiAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(VmiAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.ShelfLifeProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(VmiAsnDetail.IsBatchProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    ///事件-VMI入库收货明细保存前事件  开始校验
    /// </summary>  
    [DisplayName("VMI入库收货明细保存前事件")]
    [Description("VMI入库收货明细保存前生成批次编码、回写采购订单")]
    public class VmiAsnDetailSubmitting : OnSubmitting<VmiAsnDetail>
    {
        /// <summary>
        /// 保存前生成批次编码、校验批次并回写采购订单
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Invoke(VmiAsnDetail entity, EntitySubmittingEventArgs e)
        {
            // Resolved once so that all branches, insert, update and delete, share one AsnService.
            AsnService srv = AppRuntime.Service.Resolve<AsnService>();
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // When Lot holds exactly the name string of LotProperty, it is replaced with a
                // generated code; a supplier-less ASN passes an empty supplier code.
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = srv.GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                }
                if (e.Action == SubmitAction.Update)
                {
                    // The stored row is loaded by the same Id so that the incoming LotAtt04 can be
                    // compared with the saved one.
                    AsnDetail assetAsnDetail = RF.GetById<AsnDetail>(entity.Id, null);
                    ItemBatchProgramController itemBP = AppRuntime.Service.Resolve<ItemBatchProgramController>();
                    ItemBatchProgram itemBatch = itemBP.GetItemBatchProgram(assetAsnDetail.ItemId);
                    // A missing batch program yields false, so items without one never have their
                    // lot regenerated here.
                    bool prodLot = itemBatch != null && itemBatch.IsProductLot;
                    // A changed LotAtt04 on a product-lot item drives the lot: stored "A1" and new
                    // "B2" gives Lot "B2", while new empty gives a freshly generated code.
                    if (prodLot && entity.LotAtt04 != assetAsnDetail.LotAtt04)
                    {
                        if (entity.LotAtt04.IsNotEmpty())
                        {
                            entity.Lot = entity.LotAtt04;
                        }
                        else
                        {
                            string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = srv.GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                        }
                    }
                }
                // This runs after every lot assignment above so the check sees the final lot; a
                // lot equal to the literal "LotDefault" skips it.
                if (entity.Lot != "LotDefault")
                {
                    // All detail rows of the parent ASN are passed together with this one, so
                    // CheckLotItem can compare lots across the whole ASN.
                    var entityList = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    srv.CheckLotItem(entity.AsnId, entityList, entity);
                }
            }
            // Deletion only reaches AsnService when the row is linked to a positive purchase order
            // detail id; both ids are sent as one-element lists.
            if (e.Action == SubmitAction.Delete)
            {
                //采购订单
                if (entity.PurchaseOrderDetailId.HasValue && entity.PurchaseOrderDetailId > 0)
                {
                    //重新计算已收数量
                    srv.UpdatePurchaseOrderState(new List<double>() { entity.PurchaseOrderDetailId.Value }, new List<double>() { entity.Id }, 1, null);
                }
            }
        }
    }

}
