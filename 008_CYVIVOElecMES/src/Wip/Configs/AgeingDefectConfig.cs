/*
 * Defines a global configuration item that stores one defect reference and shows that defect's
 * code as its display text. The reference is kept as a nullable id with an entity property
 * registered against it. The default is a newly constructed value object.
 */
using CYVIVO.Common.Configs;
using System;
using System.ComponentModel;
using CYVIVO.Defects;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.Elec.MES.Wip.Configs
{
	/// <summary>
	/// 老化维修默认缺陷
	/// </summary>
	[DisplayName("老化维修默认缺陷")]
	[Description("老化维修默认缺陷")]
	public class AgeingDefectConfig : GlobalConfig<AgeingDefectConfigValue>
	{
		/// <summary>
		/// Created once per config object and returned by every read of DefaultValue, so any change
		/// made to it is seen by later readers of the same config.
		/// </summary>
		readonly AgeingDefectConfigValue defaultValue = new AgeingDefectConfigValue();

		public override AgeingDefectConfigValue DefaultValue
		{
			get { return defaultValue; }
		}
	}

	/// <summary>
	/// 老化维修默认缺陷
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("老化维修默认缺陷")]
	public class AgeingDefectConfigValue : ConfigValue
	{
		/// <summary>
		/// 缺陷
		/// </summary>
		[Label("缺陷")]
		public static readonly IRefIdProperty DefectIdProperty = P<AgeingDefectConfigValue>.RegisterRefId<double>(e => e.DefectId, ReferenceType.Default);
		/// <summary>
		/// 缺陷
		/// </summary>
		public static readonly RefEntityProperty<Defect> DefectProperty = P<AgeingDefectConfigValue>.RegisterRef(e => e.Defect, DefectIdProperty);
		/// <summary>
		/// 缺陷
    /// </summary>
		public double? DefectId
		{
			get { return (double?)GetRefId(DefectIdProperty); }
			set { SetRefId(DefectIdProperty, value); }
		}
		/// <summary>
		/// 缺陷
    /// </summary>
		public Defect Defect
		{
			get { return GetRefEntity(DefectProperty); }
			set { SetRefEntity(DefectProperty, value); }
		}

    /// <summary>
    /// 展示配置值的字符串值
    /// </summary>
    /// <returns></returns>
    public override string Display()
    {
			// With no defect set or loaded, the null-conditional makes Display return null instead
			// of throwing.
			return Defect?.Code;
    }
  }
}
