/*
 * An entity rule that checks that the bill's item is one of the items listed for its supplier. It
 * reads the supplier's item list from SupplierController.GetItemList and breaks with one message
 * when the item is not found and with another when no list is returned.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using System.Linq;


namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 供应商出货检验单验证
    /// </summary>
    [DisplayName("供应商与物料是否对应"), Description("供应商与物料是否对应")]
    public class SupplierShipBillRule : EntityRule<SupplierShipBill>
    {
        /// <summary>
        /// 供应商出货检验单验证
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as SupplierShipBill;
            double supId = bill.SupplierId;
            double itemId = bill.ItemId;

            // Looks up the item entries for the bill's supplier. Each entry exposes an ItemId that
            // is compared with the bill's item.
            var suppliers = AppRuntime.Service.Resolve<SupplierController>().GetItemList(supId);



            if (suppliers != null)
            {
                // All returns true when no entry has the bill's ItemId, and also for an empty
                // list. For example, if the supplier lists items 3 and 5 and the bill's item is 7,
                // the rule breaks.
                bool check = suppliers.All(p => p.ItemId != itemId);

                if (check) e.BrokenDescription = "供应商与物料不对应".L10N();
            }
            else
            {
                // A null list is reported as a data error, not as a supplier and item mismatch.
                e.BrokenDescription = "数据错误".L10N();
            }
        }
    }
}
