/*
 * Maps every property of SilkMixedBatchRecord to the Silk_MixedBatch_Record table and turns on
 * phantom support for it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkMixedBatchRecords
{
	/// <summary>
	/// 草丝混批记录
	/// </summary>
	internal class SilkMixedBatchRecordConfig : EntityConfig<SilkMixedBatchRecord>
	{
	    protected override void ConfigMeta()
		{
			this.Meta.MapTable("Silk_MixedBatch_Record")
				.MapAllProperties()
				.EnablePhantoms();
		}
	}
}
