using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using RD=CYVIVO;
using System;
using RD1=CYVIVO.Domain;
using RD2=CYVIVO.APS.ProcessTechOrders;
using RD3=CYVIVO.Resources.WipResources;
using RD4=CYVIVO.APS.Scheduling.PlanTasks;
using RD5=CYVIVO.ManagedProperty;
using RD6=CYVIVO.MetaModel;
namespace CYVIVO.APS.Scheduling.ManualEfficients
{
	/// <summary>
	/// Manual efficiency entered for one work resource, process-tech order and plan task.
	/// </summary>
	[Serializable()]
	[RootEntity]
	[Label("手工效率")]
	public class ManualEfficient : DataEntity
	{
		#region 属性 Properties
		/// <summary>
		/// 定义 效率 属性.
		/// </summary>
		[Label("效率")]
		public static readonly Property<Decimal> EfficientProperty = P<ManualEfficient>.Register(e => e.Efficient);
		/// <summary>
		/// 获取或设置 效率 的值
		/// </summary>
		public Decimal Efficient
		{
			get { return GetProperty(EfficientProperty); }
			set { this.SetProperty(EfficientProperty, value); }
		}

		/// <summary>
		/// 定义 WipResourceId 属性.
		/// </summary>
		public static readonly RD1::IRefIdProperty WipResourceIdProperty = P<ManualEfficient>.RegisterRefId(e => e.WipResourceId);
		/// <summary>
		/// WipResourceId 属性值
		/// </summary>
		public Double WipResourceId
		{
			// The id is stored as a general value and read back as Double here. A missing
			// reference must still hold a number for this cast to succeed.
			get { return (Double)GetRefId(WipResourceIdProperty); }
			set { SetRefId(WipResourceIdProperty, value); }
		}
		/// <summary>
		/// 定义 资源工位 属性.
		/// </summary>
		public static readonly RD1::RefEntityProperty<RD3::WipResource> WipResourceProperty = P<ManualEfficient>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
		
		/// <summary>
		/// 获取或设置 资源工位 实体对象.
		/// </summary>
		public RD3::WipResource WipResource
		{
			get { return GetRefEntity(WipResourceProperty); }
			set { SetRefEntity(WipResourceProperty, value); }
		}

		/// <summary>
		/// 定义 ProcessTechOrderId 属性.
		/// </summary>
		public static readonly RD1::IRefIdProperty ProcessTechOrderIdProperty = P<ManualEfficient>.RegisterRefId(e => e.ProcessTechOrderId);
		/// <summary>
		/// ProcessTechOrderId 属性值
		/// </summary>
		public Double ProcessTechOrderId
		{
			get { return (Double)GetRefId(ProcessTechOrderIdProperty); }
			set { SetRefId(ProcessTechOrderIdProperty, value); }
		}
		/// <summary>
		/// 定义 工艺任务单 属性.
		/// </summary>
		public static readonly RD1::RefEntityProperty<RD2::ProcessTechOrder> ProcessTechOrderProperty = P<ManualEfficient>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
		
		/// <summary>
		/// 获取或设置 工艺任务单 实体对象.
		/// </summary>
		public RD2::ProcessTechOrder ProcessTechOrder
		{
			get { return GetRefEntity(ProcessTechOrderProperty); }
			set { SetRefEntity(ProcessTechOrderProperty, value); }
		}

		/// <summary>
		/// 定义 PlanTaskId 属性.
		/// </summary>
		public static readonly RD1::IRefIdProperty PlanTaskIdProperty = P<ManualEfficient>.RegisterRefId(e => e.PlanTaskId);
		/// <summary>
		/// PlanTaskId 属性值
		/// </summary>
		public String PlanTaskId
		{
			// Unlike the other two references, this id is read and written as a String.
			get { return (String)GetRefId(PlanTaskIdProperty); }
			set { SetRefId(PlanTaskIdProperty, value); }
		}
		/// <summary>
		/// 定义 计划任务单 属性.
		/// </summary>
		public static readonly RD1::RefEntityProperty<RD4::PlanTask> PlanTaskProperty = P<ManualEfficient>.RegisterRef(e => e.PlanTask, PlanTaskIdProperty);
		
		/// <summary>
		/// 获取或设置 计划任务单 实体对象.
		/// </summary>
		public RD4::PlanTask PlanTask
		{
			get { return GetRefEntity(PlanTaskProperty); }
			set { SetRefEntity(PlanTaskProperty, value); }
		}
		#endregion 属性 Properties
		
	}
	internal class ManualEfficientConfig : RD6::EntityConfig<ManualEfficient>
	{
		protected override void ConfigMeta()
		{
			// Every property above is mapped to a column of this table, so adding a property needs
			// a matching column.
			Meta.MapTable("APS_MANUAL_EFFICIENT").MapAllProperties();
			// Rows of this entity are left out of data sync.
			Meta.DisableDataSync();
			// Phantom handling is turned off for this entity.
			Meta.DisablePhantoms();
		}
	}
}
