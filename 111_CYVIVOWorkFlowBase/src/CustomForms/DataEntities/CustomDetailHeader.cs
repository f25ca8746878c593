/*
 * Persists one detail table of a custom form as a root entity: its name, its column definitions as
 * one text value, and the flow instance and activity it was saved under. Its rows are kept as
 * child CustomDetailValue entities in ValueList, each holding one serialized row.
 * FlowCustomFormController writes these headers with JSON text and reads them back by flow
 * instance and activity ID.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base.FlowInstances;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WorkFlow.Base.CustomForms.DataEntities
{
	/// <summary>
	/// 自定义表单明细 - 表头
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("自定义表单明细 - 表头")]
	public class CustomDetailHeader : DataEntity
	{
		#region 属性

		/// <summary>
		/// 从表名称
		/// </summary>
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

		/// <summary>
		/// 从表名称
		/// </summary>
		[Label("从表名称")]
		public static readonly Property<string> NameProperty = P<CustomDetailHeader>.Register(e => e.Name);

		/// <summary>
		/// 表头字段信息
		/// </summary>
		public string HeaderData
		{
			// Holds the column list as JSON text. FlowCustomFormController writes it from
			// List<CutomListField> and reads it back into the same type, so the stored shape must
			// stay compatible with that class.
			get { return GetProperty(HeaderDataProperty); }
			set { SetProperty(HeaderDataProperty, value); }
		}

		/// <summary>
		/// 表头字段信息
		/// </summary>
		[Label("表头字段信息")]
		public static readonly Property<string> HeaderDataProperty = P<CustomDetailHeader>.Register(e => e.HeaderData);

        /// <summary>
        /// 数据信息
        /// </summary>
        public EntityList<CustomDetailValue> ValueList
        {
            // There is no setter. Callers add rows to the returned list, as SaveCustomList does
            // before the header is saved.
            get { return GetLazyList(ValueListProperty); }
        }

        /// <summary>
        /// 数据信息
        /// </summary>
        [Label("数据信息")]
        public static readonly ListProperty<EntityList<CustomDetailValue>> ValueListProperty = P<CustomDetailHeader>.RegisterList(e => e.ValueList);

        #endregion

        #region 关联属性

       /// <summary>
       /// 流程进度
       /// </summary>
       public double FlowInstanceId { get { return (double)GetRefId(FlowInstanceIdProperty); } set { SetRefId(FlowInstanceIdProperty, value); } }

       /// <summary>
       /// 流程进度
       /// </summary>
       [Label("流程进度")]
       public static readonly IRefIdProperty FlowInstanceIdProperty = P<CustomDetailHeader>.RegisterRefId(e => e.FlowInstanceId);

       /// <summary>
       /// 流程进度
       /// </summary>
       public FlowInstance FlowInstance
       {
           // FlowInstance is registered against FlowInstanceIdProperty, so this entity and the
           // numeric FlowInstanceId point at the same flow instance.
           get
           {
               return GetRefEntity(FlowInstanceProperty);
           }
           set
           {
               SetRefEntity(FlowInstanceProperty, value);
           }
       }

       /// <summary>
       /// 流程进度
       /// </summary>
       public static readonly RefEntityProperty<FlowInstance> FlowInstanceProperty = P<CustomDetailHeader>.RegisterRef(e => e.FlowInstance, FlowInstanceIdProperty);

        #endregion

        /// <summary>
        /// 节点ID
        /// </summary>
        public string ActivityId
        {
            // Together with FlowInstanceId, this is the key that the controller's queries filter
            // on and that the table configuration indexes.
            get { return GetProperty(ActivityIdProperty); }
            set { SetProperty(ActivityIdProperty, value); }
        }

        /// <summary>
        /// 节点ID
        /// </summary>
        [Label("节点ID")]
        public static readonly Property<string> ActivityIdProperty = P<CustomDetailHeader>.Register(e => e.ActivityId);
    }
}
