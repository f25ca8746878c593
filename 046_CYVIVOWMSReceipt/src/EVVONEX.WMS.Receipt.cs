/*
 * Configures storage and validation for virtual-warehouse receipt detail rows (VirtualWhAsnDetail)
 * and runs logic before each row is saved. The config maps the entity to ASN_DTL and keeps flag
 * and display-only properties out of the table. It indexes OrderNo and rejects a row whose AsnId
 * and LineNo match another row on add or update. The submitting handler runs before every save. On
 * insert or update it fills or regenerates Lot through AsnService, then re-checks the lot against
 * every detail of the parent Asn. On delete it asks AsnService to update purchase order state for
 * rows linked to a purchase order detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Resources;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.Inventory;
using CYVIVO.ShipPlan;
using CYVIVO.Common.Resources;
using CYVIVO.Resources;
using CYVIVO.Common;
using CYVIVO.Common.Resources;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO;
using CYVIVO.QMS;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.MES;
using CYVIVO.CSM;
using CYVIVO.ShipPlan;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt;
using CYVIVO.DataSync;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;


namespace  CYVIVO.WMS.Receipt
{
    
    /// <summary>
    /// Storage and validation settings for VirtualWhAsnDetail, picked up by the entity framework
    /// through EntityConfig.
    /// </summary>
    internal class VirtualWhAsnDetailConfig : EntityConfig<VirtualWhAsnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

			// AsnId and LineNo together must be unique, so two rows of one receipt cannot share a
			// line number. The rule fires only in the Add and Update scopes, and its message reads
			// that the same line number already exists.
			rules.AddRule(new NotDuplicateRule
			{
				Properties = { VirtualWhAsnDetail.AsnIdProperty, VirtualWhAsnDetail.LineNoProperty },
				MessageBuilder = o => ("已经存在相同的行号").L10N(),

			}, new RuleMeta() { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
				
		}
		
		
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property to a column first. The DontMapColumn calls
            // below then take the flag, quantity-helper and display-name properties back out, so
            // they live only in memory.
            base.Meta.MapTable("ASN_DTL").MapAllProperties();
            base.Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            base.Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            base.Meta.Property(VirtualWhAsnDetail.IsProductDateProperty).DontMapColumn();//是否启用生产日期
            base.Meta.Property(VirtualWhAsnDetail.IsInvalidDateProperty).DontMapColumn();//是否启用失效日期
            base.Meta.Property(VirtualWhAsnDetail.IsProductBatchProperty).DontMapColumn();//是否启用产品批次
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr05Property).DontMapColumn();//是否启用批次属性5
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr06Property).DontMapColumn();//是否启用批次属性6
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr07Property).DontMapColumn();//是否启用批次属性7
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr08Property).DontMapColumn();//是否启用批次属性8
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr09Property).DontMapColumn();//是否启用批次属性9
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr10Property).DontMapColumn();//是否启用批次属性10
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr11Property).DontMapColumn();//是否启用批次属性11
            base.Meta.Property(VirtualWhAsnDetail.IsBatchArr12Property).DontMapColumn();//是否启用批次属性12
            base.Meta.Property(VirtualWhAsnDetail.ExpectQtyExtProperty).DontMapColumn();//辅单位量
            base.Meta.Property(VirtualWhAsnDetail.ActualQtyExtProperty).DontMapColumn();//辅单位量
            base.Meta.Property(VirtualWhAsnDetail.ShelfLifeProperty).DontMapColumn();//保质期
            base.Meta.Property(VirtualWhAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();//收货仓位名称
            base.Meta.Property(VirtualWhAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();//物料包装规则名称
            base.Meta.Property(VirtualWhAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();//物料包装规则明细名称
            base.Meta.Property(VirtualWhAsnDetail.NotRecQtyProperty).DontMapColumn();//未收货数量
            base.Meta.Property(VirtualWhAsnDetail.UnbuiltQtyProperty).DontMapColumn();//未建LPN数量
            base.Meta.Property(VirtualWhAsnDetail.HasIsUpExpectProperty).DontMapColumn();//明细上架方式
            base.Meta.Property(VirtualWhAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();//物料编码
            base.Meta.Property(VirtualWhAsnDetail.SourceItemExtPropNameProperty).DontMapColumn();//（源单）SN管理属性名
            base.Meta.Property(VirtualWhAsnDetail.IsReturnSourceLotExtProperty).DontMapColumn();//退货替代逻辑批次
            base.Meta.Property(VirtualWhAsnDetail.IsBatchProperty).DontMapColumn();//是否批次管理
            // OrderNo stays a stored column and also gets a database index.
            this.Meta.Property(BaseAsnDetail.OrderNoProperty).MapColumn().HasIndex();//保留单号索引
            this.Meta.EnablePhantoms();
		}

    }
    [DisplayName("虚仓入库收货明细保存前事件")]
    [System.ComponentModel.Description("虚仓入库收货明细保存前生成批次编码、回写采购订单")]
    public class VirtualWhAsnDetailSubmitting : OnSubmitting<VirtualWhAsnDetail>
    {

        /// <summary>
        /// On insert or update, the Lot lookup and rule checks run before the save. On delete, the
        /// purchase-order write-back runs instead; the two branches never both run for one action.
        /// </summary>
        protected override void Invoke(VirtualWhAsnDetail entity, EntitySubmittingEventArgs e)
        {
            // One AsnService instance is resolved per call and used for lot generation, lot
            // checking and the purchase-order update.
            var service = AppRuntime.Service.Resolve<AsnService>();
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // When Lot holds exactly the text of the Lot property's name, a code is built from
                // the batch coding rule. The supplier code passed in is empty when the parent Asn
                // has no Supplier.
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = service.GetBatchProgramCode(entity, supplierCode, entity.AsnId);//获取编码规则，生成批次
                }
                if (e.Action == SubmitAction.Update)
                {
                    // The AsnDetail found for this entity's Id supplies the ItemId for the
                    // batch-program lookup and the LotAtt04 that the incoming value is compared
                    // with.
                    var asnDetail = RF.GetById<AsnDetail>(entity.Id);
                    ItemBatchProgram itemBatch = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(asnDetail.ItemId);
                    // The brace-less if on the next line belongs to this one, so Lot is re-derived
                    // only when the item has a batch program with IsProductLot set and LotAtt04
                    // differs. Example: LotAtt04 becomes "P001", so Lot becomes "P001". If
                    // LotAtt04 is emptied, Lot falls back to the coding rule.
                    if (itemBatch != null && itemBatch.IsProductLot)
                        if (entity.LotAtt04 != asnDetail.LotAtt04)
                        {
                            if (entity.LotAtt04.IsNotEmpty())
                                entity.Lot = entity.LotAtt04;
                            else
                            {
                                var supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                                entity.Lot = service.GetBatchProgramCode(entity, supplierCode, entity.AsnId);//获取编码规则，生成批次
                            }
                        }
                }
                // This check runs after the generation steps above, so it sees the final Lot. Any
                // value other than the literal "LotDefault", including a freshly generated code,
                // is checked.
                if (entity.Lot != "LotDefault") // 已有批次需要再次检查
                {
                    // The check reads the whole detail list of the parent Asn, cast to
                    // BaseAsnDetail, so entity.Asn must be reachable here.
                    var allDetail = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    service.CheckLotItem(entity.AsnId, allDetail, entity);
                }
            }
            if (e.Action == SubmitAction.Delete)
            {
                // Only rows linked to a purchase order detail (id greater than 0) trigger the
                // write-back. Both ids are passed as one-element lists of double.
                if (entity.PurchaseOrderDetailId > 0)
                {
                    service.UpdatePurchaseOrderState(new List<double>() { (double)entity.PurchaseOrderDetailId }, new List<double>() { entity.Id }, 1);
                }
            }
        }
    }

    
}
