/*
 * Maps Experience to the PDCA_EXP table. MapAllProperties first gives every registered property a
 * column, and the later calls then adjust that mapping: six reason columns get length 4000,
 * QualityCategoryId loses its column, and phantoms are enabled.
 */
namespace CYVIVO.PDCA.Experiences
{
	using System.Xml.Serialization;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.ObjectModel;
	using CYVIVO.MetaModel;
	using System.Linq.Expressions;
	using mdh = CYVIVO.MetaModel.MetaExtension;
	using CYVIVO.PDCA.Common;
	using CYVIVO.Domain.Serialization;
	using CYVIVO.Defects;

	
	internal class ExperienceConfig : CYVIVO.MetaModel.EntityConfig<Experience>
    {
		protected override void ConfigMeta()
		{
			Meta.MapTable("PDCA_EXP").MapAllProperties();
			
			// These lines widen the main reason and its five sub-reason levels to 4000. Each line
			// comment names the reason level it covers.
			Meta.Property(Experience.MainReasonProperty).ColumnMeta.HasLength(4000);//主因
			Meta.Property(Experience.FirstReasonProperty).ColumnMeta.HasLength(4000);//一级子因
			Meta.Property(Experience.SecondReasonProperty).ColumnMeta.HasLength(4000);//二级子因
			Meta.Property(Experience.ThirdReasonProperty).ColumnMeta.HasLength(4000);//三级子因
			Meta.Property(Experience.FourthReasonProperty).ColumnMeta.HasLength(4000);//四级子因
			Meta.Property(Experience.FifthReasonProperty).ColumnMeta.HasLength(4000);//五级子因

			// Without this call, QualityCategoryId would keep the column MapAllProperties gave it.
			Meta.Property(Experience.QualityCategoryIdProperty).DontMapColumn();//质量小类id
			
			Meta.EnablePhantoms();
		}
    }
}
