/*
 * Maps ShippingInCnDetail to table SHIPPING_IN_CN_DTL. It first maps every registered property and
 * then overrides three string column lengths.
 */
#region

using System.ComponentModel.DataAnnotations;
using CYVIVO.MetaModel;

#endregion

namespace CYVIVO.ShipPlan.ShippingInCns
{

    internal class ShippingInCnDetailConfig : EntityConfig<ShippingInCnDetail>
    {
        protected override void ConfigMeta()
        {
            //设置表名
            this.Meta.MapTable("SHIPPING_IN_CN_DTL").MapAllProperties();
           
            // Runs after MapAllProperties, so these lengths apply to the columns mapped there.
            this.Meta.Property(e => e.SaleOrderNo).ColumnMeta.HasLength(100);
            this.Meta.Property(e => e.ShippingOrderNo).ColumnMeta.HasLength(100);
            this.Meta.Property(e => e.Remark).ColumnMeta.HasLength(2000);

            //启用 phantom （可选）
            this.Meta.EnablePhantoms();
        }
    }
}
