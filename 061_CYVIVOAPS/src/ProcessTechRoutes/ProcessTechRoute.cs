/*
 * Defines the process route as a root entity with code, name, process count, state, remark and
 * layout properties, plus a lazily loaded list of route nodes. Each property is registered through
 * P<ProcessTechRoute> with validation attributes, and the getters and setters go through the
 * framework's property store. The config class maps the entity to the APS_PROTECH_ROUTE table,
 * maps all of its properties and widens selected column lengths.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProcessTechRoutes.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.ProcessTechRoutes
{
	/// <summary>
	/// 制程工艺路线
	/// </summary>
	[Serializable]
	[RootEntity]
	[EntityWithConfig(typeof(TechRouteNoConfig))]
	[EntityWithConfig(typeof(TechRouteNodeNoConfig))]
	[ConditionQueryType(typeof(ProcessTechRouteCriteria))]
	[Label("制程工艺路线")]
	[DisplayMember("Name")]
	public class ProcessTechRoute : DataEntity
	{
		#region Property
		/// <summary>
		/// 编号
		/// </summary>
		[Required]
		[NotDuplicate]
		[MaxLength(80)]
		[Label("编号")]
        public static readonly Property<string> CodeProperty = P<ProcessTechRoute>.Register(e => e.Code);
		/// <summary>
		/// 编号
		/// </summary>
		public string Code
		{
			get { return GetProperty(CodeProperty); }
			set { this.SetProperty(CodeProperty, value); }
		}
		
		/// <summary>
		/// 名称
		/// </summary>
		[Required]
		[NotDuplicate]
		[MaxLength(80)]
		[Label("名称")]
        public static readonly Property<string> NameProperty = P<ProcessTechRoute>.Register(e => e.Name);
		/// <summary>
		/// 名称
		/// </summary>
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { this.SetProperty(NameProperty, value); }
		}
		
		/// <summary>
		/// 制程数
		/// </summary>
		[MinValue(0)]
		[Label("制程数")]
        public static readonly Property<int> QtyProperty = P<ProcessTechRoute>.Register(e => e.Qty);
		/// <summary>
		/// 制程数
		/// </summary>
		public int Qty
		{
			// Validation on QtyProperty rejects values below 0.
			get { return GetProperty(QtyProperty); }
			set { this.SetProperty(QtyProperty, value); }
		}
		
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
        public static readonly Property<State> StateProperty = P<ProcessTechRoute>.Register(e => e.State);
		/// <summary>
		/// 状态
		/// </summary>
		public State State
		{
			// Both Code and Name are required and must not be duplicated, with values capped at 80
			// characters.
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}
		
		/// <summary>
		/// 备注
		/// </summary>
		[MaxLength(2000)]
		[Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProcessTechRoute>.Register(e => e.Remark);
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get { return GetProperty(RemarkProperty); }
			set { this.SetProperty(RemarkProperty, value); }
		}
		/// <summary>
		/// 布局
		/// </summary>
		[Label("布局")]
		public static readonly Property<string> LayoutProperty = P<ProcessTechRoute>.Register(e => e.Layout);
		/// <summary>
		/// 布局
		/// </summary>
		public string Layout
		{
			// Layout has no MaxLength attribute, and its column is mapped as MAX below.
			get { return this.GetProperty(LayoutProperty); }
			set { this.SetProperty(LayoutProperty, value); }
		}
		#endregion

		/// <summary>
		/// Registers the child node collection as a list property of the route.
		/// </summary>
		public static readonly ListProperty<EntityList<ProcessTechRouteNode>> ProcessTechRouteNodeListProperty = P<ProcessTechRoute>.RegisterList(e => e.ProcessTechRouteNodeList);
		/// <summary>
		/// The list is fetched lazily on first access through GetLazyList rather than loaded with
		/// the route.
		/// </summary>
		public EntityList<ProcessTechRouteNode> ProcessTechRouteNodeList { get { return GetLazyList(ProcessTechRouteNodeListProperty); } }
	}

    #region ProcessTechRoutePart
    internal class ProcessTechRouteConfig : EntityConfig<ProcessTechRoute>
    {
        /// <summary>
        /// MapAllProperties maps every registered property, and the lines after it override only
        /// the column lengths.
        /// </summary>
        protected override void ConfigMeta()
        {
            //属性
            Meta.MapTable("APS_PROTECH_ROUTE").MapAllProperties();
            // Code and Name columns allow 160 characters, while validation still caps values at
            // 80.
            Meta.Property(ProcessTechRoute.CodeProperty).ColumnMeta.HasLength(160);
            Meta.Property(ProcessTechRoute.NameProperty).ColumnMeta.HasLength(160);
            // The remark column allows 4000 characters against the 2000 limit on the property.
            Meta.Property(ProcessTechRoute.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProcessTechRoute.LayoutProperty).ColumnMeta.HasLength("MAX");

			// Turns on the framework's phantom support in this entity's metadata.
			EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }
    }
    #endregion
}
