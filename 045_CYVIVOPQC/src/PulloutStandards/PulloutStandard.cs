/*
 * Defines the pullout standard root entity: a Model string plus three nullable decimal limit pairs
 * (Glue, Single and Tufting), each with an upper and a lower bound. Every property reads and
 * writes through its static registered key. PulloutStandardConfig maps the entity to
 * PQC_PULLOUT_STD and enables phantoms. The ConditionQueryType attribute names
 * PulloutStandardCriteria, whose Fetch hands itself to PulloutStandardController.GetList, where
 * Model is the only field filtered on.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;


namespace CYVIVO.PQC.PulloutStandards
{
	/// <summary>
	/// @Display(Name = "拔脱力标准")
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(PulloutStandardCriteria))]
	[Label("拔脱力标准")]
	public class PulloutStandard : global::CYVIVO.Domain.DataEntity
	{
		#region Primitive Properties


		/// <summary>
		/// @Display(Name = "型号")
		/// </summary>
		[Label("型号")]
		public static readonly global::CYVIVO.Domain.Property<string> ModelProperty = P<PulloutStandard>.Register(e => e.Model);

		/// <summary>
		/// @Display(Name = "型号")
		/// </summary>
		public string Model
		{
			// Model is the key the controller searches by: a substring match in the criteria
			// query, and an exact membership match when checking a list of models, so changing its
			// format affects both lookups.
			get { return GetProperty(ModelProperty); }
			set { SetProperty(ModelProperty, value); }
		}

		/// <summary>
		/// @Display(Name = "胶量上限")
		/// </summary>
		[Label("胶量上限")]
		public static readonly global::CYVIVO.Domain.Property<decimal?> GlueMaxLimitProperty = P<PulloutStandard>.Register(e => e.GlueMaxLimit);

		/// <summary>
		/// @Display(Name = "胶量上限")
		/// </summary>
		public decimal? GlueMaxLimit
		{
			// Each limit is decimal?, so a standard can leave a bound unset; code reading these
			// must handle null rather than assume zero.
			get { return GetProperty(GlueMaxLimitProperty); }
			set { SetProperty(GlueMaxLimitProperty, value); }
		}

		/// <summary>
		/// @Display(Name = "胶量下限")
		/// </summary>
		[Label("胶量下限")]
		public static readonly global::CYVIVO.Domain.Property<decimal?> GlueMinLimitProperty = P<PulloutStandard>.Register(e => e.GlueMinLimit);

		/// <summary>
		/// @Display(Name = "胶量下限")
		/// </summary>
		public decimal? GlueMinLimit
		{
			// Stored independently of GlueMaxLimit; any ordering between the two bounds is up to
			// whoever sets them.
			get { return GetProperty(GlueMinLimitProperty); }
			set { SetProperty(GlueMinLimitProperty, value); }
		}

		/// <summary>
		/// @Display(Name = "单根单丝上限")
		/// </summary>
		[Label("单根单丝上限")]
		public static readonly global::CYVIVO.Domain.Property<decimal?> SingleMaxLimitProperty = P<PulloutStandard>.Register(e => e.SingleMaxLimit);

		/// <summary>
		/// @Display(Name = "单根单丝上限")
		/// </summary>
		public decimal? SingleMaxLimit
		{
			get { return GetProperty(SingleMaxLimitProperty); }
			set { SetProperty(SingleMaxLimitProperty, value); }
		}

		/// <summary>
		/// @Display(Name = "单根单丝下限")
		/// </summary>
		[Label("单根单丝下限")]
		public static readonly global::CYVIVO.Domain.Property<decimal?> SingleMinLimitProperty = P<PulloutStandard>.Register(e => e.SingleMinLimit);

		/// <summary>
		/// @Display(Name = "单根单丝下限")
		/// </summary>
		public decimal? SingleMinLimit
		{
			get { return GetProperty(SingleMinLimitProperty); }
			set { SetProperty(SingleMinLimitProperty, value); }
		}

		/// <summary>
		/// @Display(Name = "单簇单丝上限")
		/// </summary>
		[Label("单簇单丝上限")]
		public static readonly global::CYVIVO.Domain.Property<decimal?> TuftingMaxLimitProperty = P<PulloutStandard>.Register(e => e.TuftingMaxLimit);

		/// <summary>
		/// @Display(Name = "单簇单丝上限")
		/// </summary>
		public decimal? TuftingMaxLimit
		{
			// The Tufting pair follows the same pattern as the Glue and Single pairs: separate
			// nullable upper and lower bounds, each with its own registered key.
			get { return GetProperty(TuftingMaxLimitProperty); }
			set { SetProperty(TuftingMaxLimitProperty, value); }
		}

		/// <summary>
		/// @Display(Name = "单簇单丝下限")
		/// </summary>
		[Label("单簇单丝下限")]
		public static readonly global::CYVIVO.Domain.Property<decimal?> TuftingMinLimitProperty = P<PulloutStandard>.Register(e => e.TuftingMinLimit);

		/// <summary>
		/// @Display(Name = "单簇单丝下限")
		/// </summary>
		public decimal? TuftingMinLimit
		{
			get { return GetProperty(TuftingMinLimitProperty); }
			set { SetProperty(TuftingMinLimitProperty, value); }
		}

		#endregion //Primitive properties
	}

	internal class PulloutStandardConfig : global::CYVIVO.MetaModel.EntityConfig<PulloutStandard>
	{
		protected override void ConfigMeta()
		{
			// Unlike PulloutSampleConfig, this config calls only EnablePhantoms and not
			// EnableSort.
			Meta.MapTable("PQC_PULLOUT_STD").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
