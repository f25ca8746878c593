/*
 * Holds the ASN module's validation rules in three groups. The first group blocks deletion of
 * enterprises, transaction subtypes, purchase order lines, storage locations, items, package rules
 * and package rule details while ASN headers or lines still point at them. Each of these rules
 * names the reference columns and builds a localized message from the blocked record. The second
 * group checks ASN headers, lines, schedules and serial rows for required parties, quantity
 * bounds, date order and phone format, reporting a failure by setting BrokenDescription on the
 * rule arguments. The last rule asks AsnService whether an ASN line still has serial rows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.PO;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Suppliers;
using System.Text.RegularExpressions;

namespace CYVIVO.WMS.Receipt
{
    #region 引用验证
    /// <summary>
    /// 企业被ASN引用，一旦被引用，不删除，不更改
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("ASN管理已经关联企业模型，不能删除")]
    public class UndeleteInvolveAsnEnterprise : CYVIVO.Domain.Validation.NoReferencedRule<Enterprise>
    {
        /// <summary>
        /// Adds the header's EnterpriseId as the referencing column. The message builder casts the
        /// object being deleted back to Enterprise and shows its Code together with the ASN
        /// management module name.
        /// </summary>
        public UndeleteInvolveAsnEnterprise()
        {
            this.Properties.Add(BaseAsn.EnterpriseIdProperty);//属性
            this.MessageBuilder = (o, e) =>
            {
                Enterprise c = o as Enterprise;
                return "企业模型[{0}]已经被[{1}]引用，不能删除".L10nFormat(c.Code, "ASN管理");
            };
        }
    }

    /// <summary>
    /// 单据小类 被ASN引用 不允许 删除
    /// </summary>
    [DisplayName("单据小类删除ASN引用验证规则")]
    [Description("单据小类被ASN引用不允许删除")]
    public class TransactionReferenceAsnRule : CYVIVO.Domain.Validation.NoReferencedRule<Transaction>
    {
        public TransactionReferenceAsnRule()
        {
            // Follows the same pattern for transaction subtypes, which are referenced through the
            // header's TransactionId and named by Code.
            this.Properties.Add(BaseAsn.TransactionIdProperty);//属性
            this.MessageBuilder = (o, e) =>
            {
                Transaction c = o as Transaction;
                return "单据小类[{0}]已经被[{1}]引用，不能删除".L10nFormat(c.Code, "ASN");
            };
        }
    }

    /// <summary>
    /// 采购订单被ASN引用，删除根据业务场景检查是否被引用
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("ASN管理已经关联采购订单，不能删除")]
    public class UndeleteInvolveAsnPurchaseOrderDetail : CYVIVO.Domain.Validation.NoReferencedRule<PurchaseOrderDetail>
    {
        public UndeleteInvolveAsnPurchaseOrderDetail()
        {
            // The reference is checked on the ASN line, not the header, and the message shows the
            // purchase order line's LineNo rather than a code.
            this.Properties.Add(BaseAsnDetail.PurchaseOrderDetailIdProperty);//属性
            this.MessageBuilder = (o, e) =>
            {
                PurchaseOrderDetail c = o as PurchaseOrderDetail;
                return "采购订单行号[{0}]已经被[{1}]引用，不能删除".L10nFormat(c.LineNo, "ASN管理");
            };
        }
    }

    /// <summary>
    /// 库位被ASN引用，不能删除
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("ASN管理已经关联库位，不能删除")]
    public class UndeleteInvolveAsnStorageLocation : CYVIVO.Domain.Validation.NoReferencedRule<StorageLocation>
    {
        public UndeleteInvolveAsnStorageLocation()
        {
            // Three line columns are registered (receive, planned and grounding location), so a
            // location referenced through any one of them counts.
            this.Properties.Add(BaseAsnDetail.ReceiveStorageLocationIdProperty);//属性
            this.Properties.Add(BaseAsnDetail.PlanStorageLocationIdProperty);//属性
            this.Properties.Add(BaseAsnDetail.GroudingStorageLocationIdProperty);//属性
            this.MessageBuilder = (o, e) =>
            {
                StorageLocation c = o as StorageLocation;
                return "库位[{0}]已经被[{1}]引用，不能删除".L10nFormat(c.Code, "ASN管理");
            };
        }
    }

    /// <summary>
    /// 物料被ASN引用，不能删除
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("ASN管理已经关联物料，不能删除")]
    public class UndeleteInvolveAsnItem : CYVIVO.Domain.Validation.NoReferencedRule<Item>
    {
        public UndeleteInvolveAsnItem()
        {
            this.Properties.Add(BaseAsnDetail.ItemIdProperty);//属性
            this.MessageBuilder = (o, e) =>
            {
                Item c = o as Item;
                return "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(c.Code, "ASN管理");
            };
        }
    }

    /// <summary>
    /// 物料包装规则被ASN引用，不能删除
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("ASN管理已经关联物料包装规则，不能删除")]
    public class UndeleteInvolveAsnItemPackageRule : CYVIVO.Domain.Validation.NoReferencedRule<ItemPackageRule>
    {
        public UndeleteInvolveAsnItemPackageRule()
        {
            this.Properties.Add(BaseAsnDetail.ItemPackageRuleIdProperty);//属性
            this.MessageBuilder = (o, e) =>
            {
                ItemPackageRule c = o as ItemPackageRule;
                return "物料包装规则[{0}]已经被[{1}]引用，不能删除".L10nFormat(c.Code, "ASN管理");
            };
        }
    }

    /// <summary>
    /// 物料包装规则明细被ASN引用，不能删除
    /// </summary>
    [DisplayName("NoReferencedRule验证规则")]
    [Description("ASN管理已经关联物料包装规则明细，不能删除")]
    public class UndeleteInvolveAsnItemPackageRuleDetail : CYVIVO.Domain.Validation.NoReferencedRule<ItemPackageRuleDetail>
    {
        public UndeleteInvolveAsnItemPackageRuleDetail()
        {
            this.Properties.Add(BaseAsnDetail.ItemPackageRuleDetailIdProperty);//属性
            this.MessageBuilder = (o, e) =>
            {
                ItemPackageRuleDetail c = o as ItemPackageRuleDetail;
                // Package rule details are named by Id in the message, as no code is used for them
                // here.
                return "物料包装规则明细[{0}]已经被[{1}]引用，不能删除".L10nFormat(c.Id, "ASN管理");
            };
        }
    }


    #endregion

    #region 数据验证
    [DisplayName("供应商必填")]
    [Description("供应商必填")]
    public class AsnSupplierNotNullRule : CYVIVO.Domain.Validation.EntityRule<Asn>
    {
        public AsnSupplierNotNullRule()
        {
            // The scope combines the Check and Forward flags, so the rule is tied to both status
            // scopes.
            this.Scope = MetaModel.EntityStatusScopes.Check | MetaModel.EntityStatusScopes.Forward;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var asn = entity as Asn;

            // Only purchase ASNs need a supplier, and both null and 0 count as missing. For
            // example, a sale ASN with no supplier passes this rule.
            if (asn.OrderType == OrderType.Purchase && (asn.SupplierId == null || asn.SupplierId == 0)) { e.BrokenDescription = "供应商不能为空！".L10N(); }
        }        
    }
        


    [DisplayName("客户必填")]
    [Description("客户必填")]
    public class AsnCustomerNotNullRule : CYVIVO.Domain.Validation.EntityRule<Asn>
    {
        public AsnCustomerNotNullRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Check | MetaModel.EntityStatusScopes.Forward;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var asn = entity as Asn;

            // Mirrors the supplier rule: only sale ASNs need a customer, again treating null and 0
            // as empty.
            if (asn.OrderType == OrderType.Sale && (asn.CustomerId == null || asn.CustomerId == 0)) { e.BrokenDescription = "客户不能为空！".L10N(); }
        }
    }

    [DisplayName("货主必填")]
    [Description("货主必填")]
    public class AsnShipperNotNullRule : CYVIVO.Domain.Validation.EntityRule<Asn>
    {
        public AsnShipperNotNullRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Check | MetaModel.EntityStatusScopes.Forward;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var asn = entity as Asn;

            // Every check below applies to VMI orders only, so other order types leave the
            // arguments untouched.
            if (asn.OrderType == OrderType.VMI)
            {
                if (asn.ShipperId == null || asn.ShipperId == 0) { e.BrokenDescription = "货主不能为空！".L10N(); }
                // Both checks write the same BrokenDescription. When shipper and supplier are both
                // missing, the supplier message is reported because it is set second.
                if (asn.SupplierId == null || asn.SupplierId == 0) { e.BrokenDescription = "VMI入库,货主不为空时,供应商也不能为空!".L10N(); }

                // The lookup runs only when a supplier id other than 0 is set, so a missing
                // supplier is reported by the check above alone.
                if (asn.SupplierId != null && asn.SupplierId != 0 && asn.AsnDetailList != null && asn.AsnDetailList.Count > 0)
                {
                    // Each detail line is looked up against the supplier, and a line whose item
                    // has no supplier-item record sets the message. A later failing line replaces
                    // an earlier one, so only the last unmatched item is named.
                    asn.AsnDetailList.ForEach(p =>
                    {
                        var supplierItemServe = AppRuntime.Service.Resolve<SupplierController>();
                        var supplierItem = supplierItemServe.GetSupplierItem(asn.SupplierId.Value, p.ItemId);
                        if (supplierItem == null) { e.BrokenDescription = "供应商[{0}]不存在物料编码[{1}],请维护供应商与物料关系!".L10nFormat(asn.Supplier.Code, p.Item.Code); }
                    });
                }
            }
        }
    }

    [DisplayName("ASN明细预期数量与实收数量对比")]
    [Description("ASN明细预期数据必须 >= 实收数量")]
    public class AsnDetailAmountCompareRule : CYVIVO.Domain.Validation.EntityRule<AsnDetail>
    {
        public AsnDetailAmountCompareRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Check | MetaModel.EntityStatusScopes.Forward;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var asnDetail = entity as AsnDetail;

            // A null ActualQty is excluded by the second test, so only received quantities are
            // compared. Expected 10 with actual 12 fails, while actual 10 or null passes.
            if (asnDetail.ExpectQty < asnDetail.ActualQty.GetValueOrDefault() && asnDetail.ActualQty != null)
            {
                e.BrokenDescription = string.Format("ASN明细行号为：{0}的实到数量必须小于等于预期数量".L10nFormat(asnDetail.LineNo));
            }
        }
    }

    [DisplayName("ASN明细批次属性数据验证")]
    [Description("ASN明细生产日期必须小于等于失效日期")]
    public class AsnDetailLotDateCompareRule : CYVIVO.Domain.Validation.EntityRule<AsnDetail>
    {
        public AsnDetailLotDateCompareRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Check | MetaModel.EntityStatusScopes.Forward;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var asnDetail = entity as AsnDetail;

            // LotAtt01 and LotAtt02 are compared only when both are set. The message treats them
            // as production and expiry dates, and equal dates pass.
            if (asnDetail.LotAtt01 != null && asnDetail.LotAtt02 != null && asnDetail.LotAtt01 > asnDetail.LotAtt02)
            {
                e.BrokenDescription = string.Format("ASN明细行号为：{0}的生产日期必须小于等于失效日期".L10nFormat(asnDetail.LineNo));
            }
        }
    }

    [DisplayName("预期数量验证规则")]
    [Description("预期数量必须大于0")]
    public class ExpectQtyRule : CYVIVO.Domain.Validation.PropertyRule<AsnDetail>
    {
        protected override ManagedProperty.IManagedProperty Property
        {
            get { return BaseAsnDetail.ExpectQtyProperty; }
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            AsnDetail model = entity as AsnDetail;
            if (model != null)
            {
                // A null cast result is skipped, and both zero and negative quantities fail.
                if (model.ExpectQty <= 0)
                {
                    e.BrokenDescription = "预期数量必须大于0".L10N();
                }
            }
        }
    }


    [DisplayName("包装产品数量验证规则")]
    [Description("包装产品数量必须大于0")]
    public class ItemPackQtyRule : CYVIVO.Domain.Validation.PropertyRule<AsnDetail>
    {
        protected override ManagedProperty.IManagedProperty Property
        {
            get { return BaseAsnDetail.ExpectQtyProperty; }
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            AsnDetail model = entity as AsnDetail;
            if (model != null)
            {
                // The value tested is ItemPackQty, and a count of 0 or less fails.
                if (model.ItemPackQty <= 0)
                {
                    e.BrokenDescription = "包装产品数必须大于0".L10N();
                }
            }
        }
    }

    [DisplayName("司机电话格式校验")]
    [Description("司机电话格式校验")]
    public class AsnScheduleTelNumRule : CYVIVO.Domain.Validation.EntityRule<AsnSchedule>
    {
        public AsnScheduleTelNumRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Check | MetaModel.EntityStatusScopes.Forward;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var asnSchedule = entity as AsnSchedule;
            // An empty or missing phone skips the format check, which keeps the phone optional.
            if (!asnSchedule.Phone.IsNullOrEmpty())
            {
                // Accepts either a landline or a mobile number. A landline is 0 plus two or three
                // digits, a hyphen, then seven or eight digits, such as 0571-1234567. A mobile is
                // 11 digits starting with 1 followed by 3, 5, 8, 4 or 7. Spaces or a missing
                // hyphen fail.
                Regex regexPhone = new Regex(@"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9}))$");
                if (!regexPhone.IsMatch(asnSchedule.Phone)) e.BrokenDescription = "司机电话格式不正确".L10N();
            }
        }
    }
    #endregion

    [DisplayName("ASN序列已经关联了ASN明细验证规则")]
    [Description("ASN序列已经关联了ASN明细，不能删除")]
    public class UndeleteInvolveAsnDetail : CYVIVO.Domain.Validation.EntityRule<AsnDetail>
    {
        public UndeleteInvolveAsnDetail()
        {
            // Runs only in the Delete scope and is marked as needing the data source, since the
            // answer comes from a service query rather than from the entity's own fields.
            this.Scope = MetaModel.EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var asnDetail = entity as AsnDetail;

            AsnService asnService = AppRuntime.Service.Resolve<AsnService>();

            // The line's Id is passed to the serial check, and when serial rows exist the message
            // names the line by its LineNo.
            if (asnService.CheckIsExistsSn(asnDetail.Id, ""))
            {
                e.BrokenDescription = "ASN明细[{0}]已经被[{1}]引用，不能删除".L10nFormat(asnDetail.LineNo, "ASN序列".L10N());
            }
        }
    }


    [DisplayName("ASNSN数量验证")]
    [Description("ASNSN数量必须大于0")]
    public class AsnSnAmountRule : CYVIVO.Domain.Validation.EntityRule<AsnSn>
    {
        public AsnSnAmountRule()
        {
            // Unlike the other entity rules in this file, this one sets its Property to Qty and
            // sets no Scope.
            this.Property = AsnSn.QtyProperty;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            AsnSn asnSn = entity as AsnSn;

            // Zero and negative serial quantities both fail.
            if (asnSn.Qty <= 0) e.BrokenDescription = "序列数量必须大于0".L10N();
        }
    }
}
