/*
 * Maps SpcAlertDetail to table SPC_ALERT_DTL with every property as a column, gives CheckValues a
 * 4000-length column, and switches phantoms on.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.SpcAlerts
{
	internal class SpcAlertDetailConfig : EntityConfig<SpcAlertDetail>
	{
		protected override void ConfigMeta()
		{
			this.Meta.MapTable("SPC_ALERT_DTL").MapAllProperties();
			this.Meta.Property(SpcAlertDetail.CheckValuesProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
	}
}
