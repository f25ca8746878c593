/*
 * Configures Instrument's storage metadata: the table mapping, a column length and phantom
 * support.
 */
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.MES.Instruments
{
	internal class StandardRecipeConfig : EntityConfig<Instrument>
	{
		protected override void ConfigMeta()
		{
			#region 映射表字段
			Meta.MapTable("EQU_Instrument")
            .MapAllProperties();
            // Remark is the only property given an explicit length here, 200.
            Meta.Property(Instrument.RemarkProperty).ColumnMeta.HasLength(200);
            
            Meta.EnablePhantoms();
			#endregion
		}
	}
}
