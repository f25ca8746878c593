/*
 * Defines the persisted constraint logic unit as a child entity of SchemeProjectDetail, with the
 * same six data fields the view model edits. Each field is a static property descriptor registered
 * through P<ConstraintExecute>. The instance accessors read and write through those descriptors
 * rather than through backing fields. The parent link is a reference id property plus an entity
 * property registered against that same id. ConstraintExecuteConfig maps every registered property
 * to one table and then overrides the lengths of the two text columns.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.SchemeProjects
{
	/// <summary>约束逻辑单元
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("约束逻辑单元")]
	public class ConstraintExecute: DataEntity
	{
		
        #region 属性
		
		/// <summary>
		/// Label supplies the display caption for the descriptor registered on the next line; the
		/// attribute sits on the static field, not on the instance property.
		/// </summary>
		[Label("序号")]
		public static readonly Property<int> SeqProperty = P<ConstraintExecute>.Register(e => e.Seq);
		/// <summary>
		/// 序号 
		/// </summary>
		public int Seq 
		{
			get { return GetProperty(SeqProperty); }
			set { SetProperty(SeqProperty, value); }
		}
		
		/// <summary>
		/// MaxLength stays at 200 on this property, while ConstraintExecuteConfig sets the mapped
		/// column length to 400.
		/// </summary>
		[Label("执行编码")]
		[MaxLength(200)]
		public static readonly Property<String> ExecuteFullCodeProperty = P<ConstraintExecute>.Register(e => e.ExecuteFullCode);
		/// <summary>
		/// 执行编码 
		/// </summary>
		public String ExecuteFullCode 
		{
			get { return GetProperty(ExecuteFullCodeProperty); }
			set { SetProperty(ExecuteFullCodeProperty, value); }
		}
		
		[Label("执行名称")]
		[MaxLength(200)]
		public static readonly Property<String> ExecuteCaptionProperty = P<ConstraintExecute>.Register(e => e.ExecuteCaption);
		/// <summary>
		/// 执行名称 
		/// </summary>
		public String ExecuteCaption 
		{
			get { return GetProperty(ExecuteCaptionProperty); }
			set { SetProperty(ExecuteCaptionProperty, value); }
		}
		
		[Label("约束层级起")]
		public static readonly Property<int> StartIndexProperty = P<ConstraintExecute>.Register(e => e.StartIndex);
		/// <summary>
		/// 约束层级起 
		/// </summary>
		public int StartIndex 
		{
			get { return GetProperty(StartIndexProperty); }
			set { SetProperty(StartIndexProperty, value); }
		}
		
		[Label("约束层级止")]
		public static readonly Property<int> EndIndexProperty = P<ConstraintExecute>.Register(e => e.EndIndex);
		/// <summary>
		/// 约束层级止 
		/// </summary>
		public int EndIndex 
		{
			get { return GetProperty(EndIndexProperty); }
			set { SetProperty(EndIndexProperty, value); }
		}
		
		/// <summary>
		/// Nullable, so a unit can be stored without any assign direction.
		/// </summary>
		[Label("分配方向")]
		public static readonly Property<AssignDirection?> ApplyDirectionProperty = P<ConstraintExecute>.Register(e => e.ApplyDirection);
		/// <summary>
		/// 分配方向 
		/// </summary>
		public AssignDirection? ApplyDirection 
		{
			get { return GetProperty(ApplyDirectionProperty); }
			set { SetProperty(ApplyDirectionProperty, value); }
		}
		
		/// <summary>
		/// 设置/获取 SchemeProjectDetail标识
		/// </summary>
		public static readonly IRefIdProperty SchemeProjectDetailIdProperty = P<ConstraintExecute>.RegisterRefId(e => e.SchemeProjectDetailId, ReferenceType.Parent);
		
		/// <summary>
		/// 设置/获取 SchemeProjectDetail
		/// </summary>
		public static readonly RefEntityProperty<SchemeProjectDetail> SchemeProjectDetailProperty = P<ConstraintExecute>.RegisterRef(e => e.SchemeProjectDetail, SchemeProjectDetailIdProperty);
		
		/// <summary>
		/// SchemeProjectDetail标识 属性 
		/// </summary>
		public double SchemeProjectDetailId { get { return (Double)GetRefId(SchemeProjectDetailIdProperty); } set { SetRefId(SchemeProjectDetailIdProperty, value); } }
		/// <summary>
		/// SchemeProjectDetail 属性
		/// </summary>
		public SchemeProjectDetail SchemeProjectDetail { get { return GetRefEntity(SchemeProjectDetailProperty); } set { SetRefEntity(SchemeProjectDetailProperty, value); } }

		#endregion
	}

	/// <summary>
	/// Maps ConstraintExecute to storage; being internal, it is visible only inside this assembly.
	/// </summary>
	internal class ConstraintExecuteConfig : EntityConfig<ConstraintExecute>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every registered property of the entity to this table,
			// including the parent id. The lines after it change individual column settings on top
			// of that mapping.
			Meta.MapTable("APS_PROJECT_CONSTRAINT_EXECUTE").MapAllProperties();
			// Both text columns get length 400, twice the 200 declared by their MaxLength
			// attributes.
			Meta.Property(ConstraintExecute.ExecuteFullCodeProperty).ColumnMeta.HasLength(400);
			Meta.Property(ConstraintExecute.ExecuteCaptionProperty).ColumnMeta.HasLength(400);
			Meta.EnablePhantoms();
		}
	}
	
}
