using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using System.ComponentModel;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("货主必填")]
    [Description("货主必填")]
    public class AsnShipperNotNullRule : EntityRule<PtAsn>
    {
        public AsnShipperNotNullRule()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        /// <summary>
        /// Only production-in orders need a shipper and a supplier-item relation for every line.
        /// Each missing relation overwrites the message, so only the last offending item is
        /// reported. Without a supplier the relation check is skipped; AsnSupplierNotNullRule
        /// reports the missing supplier.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var asn = entity as PtAsn;
            if (asn.OrderType == Core.Enums.OrderType.ProductionIn)
            {
                if (asn.ShipperId == null || asn.ShipperId == 0)
                    e.BrokenDescription = "货主不能为空！".L10N();

                if (asn.SupplierId != null && asn.AsnDetailList != null && asn.AsnDetailList.Count > 0)
                {
                    asn.AsnDetailList.ForEach(p =>
                    {
                        var supplierItem = AppRuntime.Service.Resolve<SupplierController>().GetSupplierItem(asn.SupplierId.Value, p.ItemId);
                        if (supplierItem == null)
                            e.BrokenDescription = "供应商[{0}]不存在物料编码[{1}],请维护供应商与物料关系!".L10nFormat(asn.Supplier.Code, p.Item.Code);
                    });
                }         

            }
        }
    }
}
