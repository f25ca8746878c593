/*
 * Maps the stock entity to table OS_STOCK, mapping all its properties and enabling phantoms.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.OutSourceStocks
{
	internal class OutSourceStockConfig : EntityConfig<OutSourceStock>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("OS_STOCK").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
