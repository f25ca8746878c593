/*
 * Maps IncomingHistoricalInfo, including its inherited properties, to the QMS_IQC_HISTORICAL_INFO
 * table, widens the inherited Defect text column to 4000, and enables phantoms.
 */
namespace CYVIVO.PDCA.HistoricalInfo
{
	using System.Xml.Serialization;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.ObjectModel;
	using CYVIVO.MetaModel;
	using System.Linq.Expressions;
	using mdh = CYVIVO.MetaModel.MetaExtension;
	using CYVIVO.CSM.Suppliers;
	using CYVIVO.Domain.Serialization;

	
	internal class IncomingHistoricalInfoConfig : CYVIVO.MetaModel.EntityConfig<IncomingHistoricalInfo>
    {
		protected override void ConfigMeta()
		{
			Meta.MapTable("QMS_IQC_HISTORICAL_INFO").MapAllProperties();
			
			Meta.Property(HistoricalInfo.DefectProperty).ColumnMeta.HasLength(4000);//缺陷

			Meta.EnablePhantoms();
		}
    }
}
