/*
 * Maps SpcAlertRecord to table SPC_ALERT_REC with all properties as columns. It sets AlertRule's
 * column length to 600 and ChartData's to MAX, and switches phantoms off.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.SpcAlerts
{
	internal class SpcAlertRecordConfig : EntityConfig<SpcAlertRecord>
	{
		protected override void ConfigMeta()
		{
			this.Meta.MapTable("SPC_ALERT_REC").MapAllProperties();
            this.Meta.Property(SpcAlertRecord.AlertRuleProperty).ColumnMeta.HasLength(600);
            Meta.DisablePhantoms();
            this.Meta.Property(SpcAlertRecord.ChartDataProperty).ColumnMeta.HasLength("MAX");
		}
	}
}
