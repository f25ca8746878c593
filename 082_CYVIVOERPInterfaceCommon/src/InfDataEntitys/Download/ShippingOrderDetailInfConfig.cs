/*
 * Maps ShippingOrderDetailInf, through an internal config class, to table INF_SHIPPING_ORDER_DTL
 * with all its registered properties, sets its Remark column length to 2000, and enables phantoms.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Data.SqlClient;
using CYVIVO.MetaModel;
using ErpShippngOrdrDtlinf = CYVIVO.ERPInterface.Common.InfDataEntitys.Download.ShippingOrderDetailInf;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    internal class ShippingOrderDetailInfConfig : EntityConfig<ShippingOrderDetailInf>
	{
		/// <summary>
        /// 元数据配置
        /// </summary>
		protected override void ConfigMeta()
		{
            Meta.MapTable("INF_SHIPPING_ORDER_DTL").MapAllProperties();
            // ErpShippngOrdrDtlinf aliases ShippingOrderDetailInf itself, so this targets that
            // entity's own Remark property.
            Meta.Property(ErpShippngOrdrDtlinf.RemarkProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
	}
}
