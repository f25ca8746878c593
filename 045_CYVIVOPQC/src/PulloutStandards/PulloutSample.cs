/*
 * Defines a stored root entity holding a SampleLocation string and a PulloutStandardType, together
 * with its metadata config. Each public property reads and writes through the static Property key
 * registered just above it, so renaming a property means changing both the key and the accessor.
 * PulloutSampleConfig.ConfigMeta passes the table name PQC_PULLOUT_SAMPLE to MapTable, chains
 * MapAllProperties, then turns on phantoms and sorting.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;


namespace CYVIVO.PQC.PulloutStandards
{
	/// <summary>
	/// @Display(Name = "拔脱力取样位置")
	/// </summary>
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("拔脱力取样位置")]
	public class PulloutSample : global::CYVIVO.Domain.DataEntity
	{
		#region Primitive Properties


		/// <summary>
		/// @Display(Name = "取样位置")
		/// </summary>
		[Label("取样位置")]
		public static readonly global::CYVIVO.Domain.Property<string> SampleLocationProperty = P<PulloutSample>.Register(e => e.SampleLocation);

		/// <summary>
		/// @Display(Name = "取样位置")
		/// </summary>
		public string SampleLocation
		{
			get { return GetProperty(SampleLocationProperty); }
			set { SetProperty(SampleLocationProperty, value); }
		}

		/// <summary>
		/// @Display(Name = "拔脱力类型")
		/// </summary>
		[Label("拔脱力类型")]
		public static readonly global::CYVIVO.Domain.Property<PulloutStandardType> StandardTypeProperty = P<PulloutSample>.Register(e => e.StandardType);

		/// <summary>
		/// @Display(Name = "拔脱力类型")
		/// </summary>
		public PulloutStandardType StandardType
		{
			get { return GetProperty(StandardTypeProperty); }
			set { SetProperty(StandardTypeProperty, value); }
		}

		#endregion //Primitive properties
	}

	internal class PulloutSampleConfig : global::CYVIVO.MetaModel.EntityConfig<PulloutSample>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties is chained on the result of MapTable, so it applies to the table
			// mapping set up in this same call.
			Meta.MapTable("PQC_PULLOUT_SAMPLE").MapAllProperties();
			Meta.EnablePhantoms();
			Meta.EnableSort();
		}
	}
}
