/*
 * Declares the item requirement report's view model: a root, serializable entity whose query
 * criteria type is ItemRequirementCriteria. It holds its detail and summary results as DataTables.
 * A separate plain BOM-detail row class sits alongside it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Data;
using System.Linq.Expressions;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Items;
using System.ComponentModel.DataAnnotations;


namespace CYVIVO.APS.Simulations.ReportViewModels
{
	[RootEntity]
	[Serializable]
    [ConditionQueryType(typeof(ItemRequirementCriteria))]
    [Label("物料需求报表")]
	public class ItemRequirementViewModel : ViewModel
	{
		/// <summary>
		/// Plain properties, not registered through P&lt;&gt;.Register like Criteria, so they sit
		/// outside the framework's property system.
		/// </summary>
		public DataTable RequirementDetailTable { get; set; }

		public DataTable RequirementSummaryTable { get; set; }

		[Label("查询条件")]
		public static readonly Property<ItemRequirementCriteria> CriteriaProperty = P<ItemRequirementViewModel>.Register(e => e.Criteria);
		public ItemRequirementCriteria Criteria
		{
			get { return GetProperty(CriteriaProperty); }
			set { this.SetProperty(CriteriaProperty, value); }
		}


	}

	/// <summary>
	/// Plain class with no framework base or registered properties; its item keys are doubles, like
	/// the entity ids used by the report controllers.
	/// </summary>
	public class BomDetailViewModel
	{
		public double MItemId { get; set; }
		public double DItemId { get; set; }
		public string ItemCode { get; set; }
		public string ItemName { get; set; }
		public decimal UnitQty { get; set; }
		public string UnitName { get; set; }
		public ItemSourceType SourceType { get; set; }
		public ItemType Type { get; set; }
		public string SpecificationModel { get; set; }
	}
}
