/*
 * Validation rules for shipping orders, their detail lines and the assignment rows of several
 * order kinds. The header rules run on insert and update. Supplier and customer are required only
 * when ShippingOrderBase says so, a shipper code other than the placeholder must match an enabled
 * customer, and a set AllotModel demands a receiving warehouse. The detail rule is bound to
 * ExpectQty and requires it to be above zero. Four NotDuplicateRule subclasses reject two
 * assignment rows that share both shipping order id and assign id. Each rule reports a failure by
 * setting BrokenDescription.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;
using CYVIVO.CSM.Customers;
namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 供应商
    /// </summary>
    [DisplayName("供应商必填")]
    [Description("供应商必填")]
    public class ShippingOrderSupplierNotNullRule : EntityRule<ShippingOrderBase>
    {
        public ShippingOrderSupplierNotNullRule()
        {
            // Scope limits the check to inserts and updates, so deletes are never blocked by a
            // missing supplier.
            this.Scope = MetaModel.EntityStatusScopes.Insert | MetaModel.EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            ShippingOrderBase entityBase = entity as ShippingOrderBase;
            // GetSupplierRequire decides for each order whether a supplier is needed. A SupplierId
            // of null and one of 0 both count as empty.
            if (ShippingOrderBase.GetSupplierRequire(entityBase) && (entityBase.SupplierId == null || entityBase.SupplierId == 0))
                e.BrokenDescription = "供应商不能为空！".L10N();
        }
    }

    /// <summary>
    /// 客户
    /// </summary>
    [DisplayName("客户必填")]
    [Description("客户必填")]
    public class ShippingOrderCustomerNotNullRule : EntityRule<ShippingOrderBase>
    {
        public ShippingOrderCustomerNotNullRule()
        {
            // Same insert and update scope as the supplier rule.
            this.Scope = MetaModel.EntityStatusScopes.Insert | MetaModel.EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            ShippingOrderBase entityBase = entity as ShippingOrderBase;
            // GetCustomerRequire gates the check. A CustomerId of null or 0 is treated as missing.
            if (ShippingOrderBase.GetCustomerRequire(entityBase) && (entityBase.CustomerId == null || entityBase.CustomerId == 0))
                e.BrokenDescription = "客户不能为空！".L10N();
        }
    }

    /// <summary>
    /// 货主编码
    /// </summary>
    [DisplayName("货主编码验证规则")]
    [Description("货主编码验证规则")]
    public class ShippingOrderShipperCodeRule : EntityRule<ShippingOrderBase>
    {
        public ShippingOrderShipperCodeRule()
        {
            this.Scope = MetaModel.EntityStatusScopes.Insert | MetaModel.EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            ShippingOrderBase entityBase = entity as ShippingOrderBase;
            // Empty codes, and the "*" placeholder written by ShippingOrderBaseSubmitting, skip
            // the lookup. Any other code must resolve through GetEnableCustomer, or the order
            // fails.
            if (entityBase != null && entityBase.ShipperCode.IsNotEmpty() && entityBase.ShipperCode != "*")
            {
                Customer customer = AppRuntime.Service.Resolve<CustomerController>().GetEnableCustomer(entityBase.ShipperCode);
                if (customer == null)
                    e.BrokenDescription = ("货主编码:[{0}]不存在").L10nFormat(entityBase.ShipperCode);
            }
            // This runs even after a shipper-code failure. Because it assigns BrokenDescription
            // again, only the receiving-warehouse message is reported when both checks fail.
            if(entityBase!=null && entityBase.AllotModel != null && entityBase.RecWarehouseId == null)
            {
                e.BrokenDescription = "调拨模式有值时，收货仓库必须填写".L10N();
            }
        }
    }

    /// <summary>
    /// 明细行
    /// </summary>
    [DisplayName("发运单明细非负数验证")]
    [Description("发运单明细订货数必须大于0")]
    public class ShippingOrderDetailQtyRule : EntityRule<ShippingOrderDetailBase>
    {
        public ShippingOrderDetailQtyRule()
        {
            // The rule is bound to ExpectQtyProperty. Unlike the header rules, no Scope is set
            // here.
            this.Property = ShippingOrderDetailBase.ExpectQtyProperty;
        }
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            ShippingOrderDetailBase shippingOrderDetailBase = entity as ShippingOrderDetailBase;
            // Zero fails as well as negatives: an ExpectQty of 0 or -1 is rejected, while 1
            // passes.
            if (shippingOrderDetailBase.ExpectQty <= 0)
                e.BrokenDescription = "订货数必须大于0".L10N();
        }
    }

    /// <summary>
    /// 分配行规则
    /// </summary>
    [DisplayName("发运单分配信息的分配ID不能重复")]
    [Description("发运单分配信息的分配ID不能重复")]
    public class ShippingOrderAssignNotDuplicateRule : NotDuplicateRule<ShippingOrderAssign>
    {
        public ShippingOrderAssignNotDuplicateRule()
        {
            // Uniqueness covers the pair of ShippingOrderId and AssignId. The same AssignId may
            // appear on different shipping orders, but only once within one order.
            Properties.Add(ShippingOrderAssign.ShippingOrderIdProperty);
            Properties.Add(ShippingOrderAssign.AssignIdProperty);
            Scope = MetaModel.EntityStatusScopes.Update | MetaModel.EntityStatusScopes.Insert;
            // The message names the duplicated AssignId taken from the row being saved.
            MessageBuilder = (e) =>
            {
                ShippingOrderAssign shippingOrderAssign = e as ShippingOrderAssign;
                return "订单分配信息已存在分配ID[{0}],不允许重复".L10nFormat(shippingOrderAssign.AssignId);
            };
        }
    }
    /// <summary>
    /// 领料单分配行规则
    /// </summary>
    [DisplayName("工单发料分配信息的分配ID不能重复")]
    [Description("工单发料分配信息的分配ID不能重复")]
    public class WorkFeedSOAssignNotDuplicateRule : NotDuplicateRule<WorkFeedSOAssign>
    {
        public WorkFeedSOAssignNotDuplicateRule()
        {
            // The same pair check as for ShippingOrderAssign, applied to WorkFeedSOAssign rows on
            // insert and update.
            Properties.Add(WorkFeedSOAssign.ShippingOrderIdProperty);
            Properties.Add(WorkFeedSOAssign.AssignIdProperty);
            Scope = MetaModel.EntityStatusScopes.Update | MetaModel.EntityStatusScopes.Insert;
            MessageBuilder = (e) =>
            {
                WorkFeedSOAssign workFeedSOAssign = e as WorkFeedSOAssign;
                return "订单分配信息已存在分配ID[{0}],不允许重复".L10nFormat(workFeedSOAssign.AssignId);
            };
        }
    }

    /// <summary>
    /// 供应商退货分配信息行规则
    /// </summary>
    [DisplayName("供应商退货分配信息的分配ID不能重复")]
    [Description("供应商退货分配信息的分配ID不能重复")]
    public class SupplierReturnSOAssignNotDuplicateRule : NotDuplicateRule<SupplierReturnSOAssign>
    {
        public SupplierReturnSOAssignNotDuplicateRule()
        {
            // The same ShippingOrderId plus AssignId uniqueness, applied to SupplierReturnSOAssign
            // rows.
            Properties.Add(SupplierReturnSOAssign.ShippingOrderIdProperty);
            Properties.Add(SupplierReturnSOAssign.AssignIdProperty);
            Scope = MetaModel.EntityStatusScopes.Update | MetaModel.EntityStatusScopes.Insert;
            MessageBuilder = (e) =>
            {
                SupplierReturnSOAssign supplierReturnSOAssign = e as SupplierReturnSOAssign;
                return "订单分配信息已存在分配ID[{0}],不允许重复".L10nFormat(supplierReturnSOAssign.AssignId);
            };
        }
    }

    /// <summary>
    /// 销售出库分配信息行规则
    /// </summary>
    [DisplayName("销售出库分配信息的分配ID不能重复")]
    [Description("销售出库分配信息的分配ID不能重复")]
    public class SaleOutSOAssignNotDuplicateRule : NotDuplicateRule<SaleOutSOAssign>
    {
        public SaleOutSOAssignNotDuplicateRule()
        {
            // The same ShippingOrderId plus AssignId uniqueness, applied to SaleOutSOAssign rows.
            // The message shows the repeated AssignId.
            Properties.Add(SaleOutSOAssign.ShippingOrderIdProperty);
            Properties.Add(SaleOutSOAssign.AssignIdProperty);
            Scope = MetaModel.EntityStatusScopes.Update | MetaModel.EntityStatusScopes.Insert;
            MessageBuilder = (e) =>
            {
                SaleOutSOAssign saleOutSOAssignID = e as SaleOutSOAssign;
                return "订单分配信息已存在分配ID[{0}],不允许重复".L10nFormat(saleOutSOAssignID.AssignId);
            };
        }
    }
}
