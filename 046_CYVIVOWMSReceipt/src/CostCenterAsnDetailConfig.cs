/*
 * Sets up storage and validation for cost-center return receipt detail lines, and adds a
 * pre-submit handler and three rules for them. The config maps the entity to ASN_DTL, keeps some
 * properties out of the table and rejects repeated line numbers within one ASN. Before an insert
 * or update, the handler requires a cost center, fills in or regenerates the lot from the item's
 * batch program, and then has AsnService check lot items. On delete, it calls AsnService to update
 * the linked purchase order detail. The rules compare expected and actual quantity and production
 * and expiry dates, and require a positive expected quantity.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细配置
    /// </summary>
    internal class CostCenterAsnDetailConfig : EntityConfig<CostCenterAsnDetail>
    {
        /// <summary>
        /// 配置验证的规则
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // The duplicate check covers the pair of ASN id and line number, so the same line
            // number may appear on different ASNs. It runs only for entities in Active or Frozen
            // status.
            rules.AddRule(new NotDuplicateRule { Properties = { CostCenterAsnDetail.AsnIdProperty, BaseAsnDetail.LineNoProperty }, MessageBuilder = o => "已经存在相同的行号".L10N() },
                new RuleMeta { Scope = EntityStatusScopes.Active | EntityStatusScopes.Frozen });
        }

        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property first. The lines after it set a length on two
            // text columns and use DontMapColumn to drop the listed properties, which then get no
            // column in ASN_DTL.
            Meta.MapTable("ASN_DTL").MapAllProperties();
            Meta.Property(BaseAsnDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnDetail.FrozenReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CostCenterAsnDetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.ActualQtyExtProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.ReceiveStorageLocationNameProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.ItemPackageRuleNameProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.ItemPackageRuleDetailNameProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.NotRecQtyProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.UnbuiltQtyProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.HasIsUpExpectProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.AsnDetailItemCodeProperty).DontMapColumn();
            Meta.Property(CostCenterAsnDetail.IsBatchProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 成本中心退料收货明细保存前的生成批次编码及回写采购订单的事件
    /// </summary>
    [DisplayName("成本中心退料收货明细保存前事件")]
    [Description("成本中心退料收货明细保存前生成批次编码、回写采购订单")]
    public class CostCenterAsnDetailSubmitting : OnSubmitting<CostCenterAsnDetail>
    {
        /// <summary>
        /// 事件触发函数体
        /// </summary>
        /// <param name="entity">成本中心退料收货明细</param>
        /// <param name="e">事件参数</param>
        protected override void Invoke(CostCenterAsnDetail entity, EntitySubmittingEventArgs e)
        {
            // Insert and update share the cost-center check and lot handling. Delete is handled
            // separately at the end.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // Throwing here aborts the whole submit, so no lot is generated for a line without
                // a cost center.
                if (entity.CostCenterId == null)
                {
                    throw new ValidationException("成本中心不能为空".L10N());
                }

                //新增或者更新时，如果明细的批次信息未维护，则需要按照批次规则生成批次信息
                if (entity.Lot == BaseAsnDetail.LotProperty.Name)
                {
                    // When the ASN has no supplier, an empty supplier code is passed to
                    // GetBatchProgramCode.
                    string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                    // LotAtt07 is kept equal to Lot wherever the lot is assigned in this method.
                    entity.LotAtt07 = entity.Lot;
                }
                if (e.Action == SubmitAction.Update)
                {
                    // The stored AsnDetail is loaded so its LotAtt04 can be compared with the
                    // incoming value. The batch program is looked up by the stored item id.
                    var oldEntity = RF.GetById<AsnDetail>(entity.Id);
                    var batchProgram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(oldEntity.ItemId);
                    //如果生产日期变化了，不更新原先批次信息，重新生成批次信息或者使用批属性的批次信息
                    if (batchProgram != null && batchProgram.IsProductLot && entity.LotAtt04 != oldEntity.LotAtt04)
                    {
                        // A non-empty new LotAtt04 becomes the lot directly. For example, if
                        // LotAtt04 changes from "A" to "B", then Lot and LotAtt07 both become "B".
                        // An emptied LotAtt04 gets a freshly generated code, as on insert.
                        if (StringExtension.IsNotEmpty(entity.LotAtt04))
                        {
                            entity.Lot = entity.LotAtt04;
                            entity.LotAtt07 = entity.Lot;
                        }
                        else
                        {
                            string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                            entity.LotAtt07 = entity.Lot;
                        }
                    }
                }
                // A lot equal to "LotDefault" skips CheckLotItem. Any other lot sends all of the
                // ASN's detail lines that are BaseAsnDetail, together with this entity, to the
                // service.
                if (entity.Lot != "LotDefault")
                {
                    var details = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    //保存时，校验是否非批次物料有批次，若有一起保存批属性
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, details, entity);
                }
            }
            // On delete, the service is called only when the linked purchase order detail id is
            // present and greater than zero. It receives that id, this detail's id and the value
            // 1.
            if (e.Action == SubmitAction.Delete && entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
            {
                var service = AppRuntime.Service.Resolve<AsnService>();
                service.UpdatePurchaseOrderState(new List<double> { entity.PurchaseOrderDetailId.Value },new List<double> { entity.Id }, 1);
            }
        }
    }

    /// <summary>
    /// ASN明细预期数量与实收数量对比，预期数据必须>=实收数量
    /// </summary>
    [DisplayName("ASN明细预期数量与实收数量对比")]
    [Description("ASN明细预期数据必须 >= 实收数量")]
    public class CostCenterAsnDetailAmountCompareRule : EntityRule<CostCenterAsnDetail>
    {
        /// <summary>
        /// The scope matches the duplicate rule, so the check runs for Active and Frozen entities.
        /// </summary>
        public CostCenterAsnDetailAmountCompareRule()
        {
            Scope = EntityStatusScopes.Active | EntityStatusScopes.Frozen;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var costCenterAsnDetail = entity as CostCenterAsnDetail;
            // ActualQty is nullable, and comparing a decimal with null yields false. A line with
            // no actual quantity therefore passes. With expected 10 and actual 12, the rule breaks
            // and reports the line number.
            decimal expectQty = costCenterAsnDetail.ExpectQty;
            decimal? actualQty = costCenterAsnDetail.ActualQty;
            if (expectQty < actualQty) e.BrokenDescription = string.Format("ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(costCenterAsnDetail.LineNo));
        }
    }

    /// <summary>
    /// ASN明细批次属性数据验证
    /// </summary>
    [DisplayName("ASN明细批次属性数据验证")]
    [Description("ASN明细生产日期必须小于等于失效日期")]
    public class CostCenterAsnDetailLotDateCompareRule : EntityRule<CostCenterAsnDetail>
    {
        /// <summary>
        /// The scope matches the other rules: Active and Frozen entities only.
        /// </summary>
        public CostCenterAsnDetailLotDateCompareRule()
        {
            Scope = EntityStatusScopes.Active | EntityStatusScopes.Frozen;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CostCenterAsnDetail cost = entity as CostCenterAsnDetail;
            // The dates are compared only when both are set, so a missing production or expiry
            // date passes. The rule breaks when the production date is later than the expiry date.
            if (cost.LotAtt01 != null && cost.LotAtt02 != null && cost.LotAtt01 > cost.LotAtt02)
                e.BrokenDescription = string.Format("ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(cost.LineNo));
        }
    }

    /// <summary>
    /// 预期数量必须大于0
    /// </summary>
    [DisplayName("预期数量验证规则")]
    [Description("预期数量必须大于0")]
    public class CostCenterAsnDetailExpectQtyRule : PropertyRule<CostCenterAsnDetail>
    {
        /// <summary>
        /// Binds this rule to the ExpectQty property, so it is evaluated as a property rule for
        /// that value.
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BaseAsnDetail.ExpectQtyProperty;
            }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // The pattern match lets any entity of another type pass. For a cost-center detail, an
            // expected quantity of 0 or below breaks the rule; for example, 0 fails and 0.5
            // passes.
            if (entity is CostCenterAsnDetail costCenterAsnDetail && costCenterAsnDetail.ExpectQty <= 0)
            {
                e.BrokenDescription = "预期数量必须大于0".L10N();
            }
        }
    }
}
