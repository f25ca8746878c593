/*
 * Configures storage and validation for other-inbound ASN detail lines and runs logic before each
 * of their saves. The config maps the entity to ASN_DTL, takes calculated and flag properties back
 * out of the column mapping, and rejects a repeated line number within one ASN. Before each save,
 * the submitting handler settles Lot on insert or update. It first replaces a Lot that equals the
 * Lot property's name. On update it then follows a changed LotAtt04 when the item's batch program
 * requires a production lot, and last it checks the lot against the ASN's lines. On deletion it
 * sends the linked purchase order line to the state update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
	internal class OtherAsnDetailConfig : EntityConfig<OtherAsnDetail>
    {
	    #region 校验规则
	    protected override void AddValidations(IValidationDeclarer rules)
	    {
	        base.AddValidations(rules);
	        // Uniqueness is on the pair, so line "10" may appear on two ASNs but not twice on one;
	        // the scope limits the check to added and modified lines, so deleting a line never
	        // triggers it.
	        rules.AddRule(new NotDuplicateRule
	        {
	            Properties = { OtherAsnDetail.AsnIdProperty, BaseBillDetail.LineNoProperty},
	            MessageBuilder = o => ("已经存在相同的行号").L10N()
	        },
	            new RuleMeta() { Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified });
	    }
	    #endregion
        protected override void ConfigMeta()
	    {
	        // MapAllProperties maps every property; the DontMapColumn calls below then remove the
	        // non-persisted ones, so a new calculated property needs its own exclusion here or it
	        // is mapped to a column like the rest.
	        Meta.MapTable("ASN_DTL").MapAllProperties();
	        Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
	        Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
	        Meta.Property(OtherAsnDetail.IsProductDateProperty).DontMapColumn();//生产日期是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsInvalidDateProperty).DontMapColumn();//失效日期是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsProductBatchProperty).DontMapColumn();//生产批号是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr05Property).DontMapColumn();//供应商批次  是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr06Property).DontMapColumn();//批属性1 是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr07Property).DontMapColumn();//批属性2 是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr08Property).DontMapColumn();//批属性3 是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr09Property).DontMapColumn();//批属性4 是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr10Property).DontMapColumn();//批属性5 是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr11Property).DontMapColumn();//批属性6 是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchArr12Property).DontMapColumn();//批属性7 是否必填 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.ExpectQtyExtProperty).DontMapColumn();//预约数量 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.ActualQtyExtProperty).DontMapColumn();//实发数量 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.ShelfLifeProperty).DontMapColumn();//保质期 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();//收货库位名称
            Meta.Property(OtherAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();//包装规则名称 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();//包装明细规则名称 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.NotRecQtyProperty).DontMapColumn();//未收货数量 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.UnbuiltQtyProperty).DontMapColumn();//未建箱数量 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.HasIsUpExpectProperty).DontMapColumn();//已业务维批属性信息 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();//SKU编码 业务实体没有 不需要映射数据库
            Meta.Property(OtherAsnDetail.IsBatchProperty).DontMapColumn();//SKU是否批次物料 业务实体没有 不需要映射数据库
            Meta.EnablePhantoms();//适用临时表转换为作业数据
	    }
    }

    /// <summary>
    /// 其他入库收货明细保存前生成批次编码、回写采购订单状态和已收数量
    /// </summary>
    [DisplayName("其他入库收货明细保存前事件")]
    [Description("其他入库收货明细保存前生成批次编码、回写采购订单")]
    public class OtherAsnDetailSubmitting : OnSubmitting<OtherAsnDetail>
    {
        protected override void Invoke(OtherAsnDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insertion || e.Action == SubmitAction.Update)//新增或编辑保存
            {
                // When Lot equals the Lot property's name it is replaced by a generated batch
                // code; an ASN with no supplier passes an empty supplier code instead.
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                }
                if (e.Action == SubmitAction.Update)//编辑保存
                {
                    // The record fetched by this Id supplies both the LotAtt04 to compare with and
                    // the item whose batch program is checked.
                    var asnDetail = RF.GetById<AsnDetail>(entity.Id, null);

                    var batchProgram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(asnDetail.ItemId);

                    if (batchProgram != null && batchProgram.IsProductLot) //生产批号是否必填
                    {
                        // Example: fetched LotAtt04 "A1" edited to "B2" gives Lot "B2"; edited to
                        // empty, a new batch code is generated; left at "A1", Lot keeps the value
                        // set above.
                        if (entity.LotAtt04 != asnDetail.LotAtt04)
                        {
                            //判断是否输入生产批次
                            if (entity.LotAtt04.IsNotEmpty())
                            {
                                entity.Lot = entity.LotAtt04;
                            }
                            //未输入，自动生成 一个
                            else
                            {
                                var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                                entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId, null);
                            }
                        }
                    }
                }
                // Runs after every Lot change above so the check sees the final value, passing all
                // detail lines of the parent ASN; a Lot of "LotDefault" skips it.
                if (entity.Lot != "LotDefault")
                {
                    var asnDetails = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, asnDetails, entity);
                }
            }
            if (e.Action == SubmitAction.Deletion)
            {
                // Only a line linked to a purchase order line (id present and above zero) is
                // written back, passing both ids as one-item lists with the constant 1.
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(new List<double> {entity.PurchaseOrderDetailId.Value}, new List<double> {entity.Id}, 1, null);
                }
            }
        }
    }

}
