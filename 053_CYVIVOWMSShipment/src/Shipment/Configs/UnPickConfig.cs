/*
 * Defines a global setting that picks which sales type range is affected when packed labels are
 * unpicked, stored as one ReferceSaleType value.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
	[DisplayName("已装箱标签是否允许反拣影响的范围")]
	[Description("已装箱标签是否允许反拣影响的范围")]
	public class UnPickConfig : GlobalConfig<UnPickConfigValue>
	{
		/// <summary>
		/// Builds a new value object on each read, preset to ReferceSaleType.InCn, so a caller
		/// changing the returned default does not alter later defaults.
		/// </summary>
		public override UnPickConfigValue DefaultValue => new UnPickConfigValue() { ReferceSaleType = ReferceSaleType.InCn };
    }

	[Serializable]
    [RootEntity]
    [Label("反拣影响的范围")]
    public class UnPickConfigValue : ConfigValue
	{

        #region 属性
        [Label( "销售部门" )]
		public static readonly Property<ReferceSaleType> ReferceSaleTypeProperty =
		P<UnPickConfigValue>.Register(e => e.ReferceSaleType);

		public ReferceSaleType ReferceSaleType
		{
			get => GetProperty(ReferceSaleTypeProperty);
            set => SetProperty(ReferceSaleTypeProperty, value);
        }
		#endregion

	}
}
