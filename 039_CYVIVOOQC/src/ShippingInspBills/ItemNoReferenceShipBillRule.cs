/*
 * Stops an item from being deleted while shipping-inspection bills refer to it, checking only on
 * delete with a data-source connection.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.Services;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 产品删除验证规则
    /// </summary>
    [DisplayName("产品删除验证规则")]
    [Description("关联成品检验单不能删除")]
    public class ItemNoReferenceShipBillRule : EntityRule<Items.Item>
    {
        public ItemNoReferenceShipBillRule()
        {
            Scope = EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            var item = entity as Items.Item;

            var billList = AppRuntime.Service.Resolve<ShippingInspBillController>().GetShippingInspBills(item.Id, true);
            // Any returned bill blocks deletion, and the message names the item by Code: item A01
            // gives 物料[A01]已经被[成品检验单]引用，不能删除 before localization.
            if (billList.Count > 0)
                e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除"
                    .L10nFormat(item.Code, "成品检验单");
        }
    }
}
