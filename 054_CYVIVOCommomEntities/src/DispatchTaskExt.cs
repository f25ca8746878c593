/*
 * Defines the dispatch-task extension root entity, whose values live in framework managed
 * properties that are registered as static fields and read or written through GetProperty and
 * SetProperty rather than backing fields. It holds a task status, a one-way reference to a
 * work-order extension entity through a double id, decimal amounts for task, dispatched, reported,
 * ERP-uploaded and ERP-succeeded quantities, and an ERP key string, each stored independently. The
 * file also declares two status enums with the same numeric values in different namespaces, of
 * which the entity's TaskStatus uses DispatchTaskStatus, plus a merge-state enum.
 * DispatchTaskStatus and MergedStatus add alias members that share values with their main members.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement.Dispatchs;
namespace CYVIVO.Commom.Entities {
	/// <summary>
	/// 派单扩展
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("派单扩展")]
	public class DispatchTaskExt : DataEntity {

		#region 字段及属性
		
		/// <summary>
		/// 任务单状态
		/// </summary>
		[Label("任务单状态")]
		public static readonly Property<DispatchTaskStatus>  TaskStatusProperty = P<DispatchTaskExt>.Register<DispatchTaskStatus>(e => e.TaskStatus );
		
		/// <summary>
		/// 任务单状态
		/// </summary>
		public DispatchTaskStatus TaskStatus {
			// Every accessor in this class works the same way: the static Property field is the
			// key, so renaming a property means changing both the registration lambda and the
			// accessor.
			get { return GetProperty<DispatchTaskStatus>(TaskStatusProperty); }
			set { SetProperty(TaskStatusProperty, value); }
		}
		
		/// <summary>
		/// 工单
		/// </summary>
		[Label("工单")]
		public static readonly IRefIdProperty WorkOrderIdProperty = P<DispatchTaskExt>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Unidirectional);
		
		/// <summary>
		/// 工单
		/// </summary>
		public double WorkOrderId {
			// The reference id comes back untyped and is cast to double, which is the type given
			// to RegisterRefId; changing one without the other breaks this cast.
			get { return (double)GetRefId(WorkOrderIdProperty); }
			set { SetRefId(WorkOrderIdProperty, value); }
		}


		/// <summary>
		/// Registered against WorkOrderIdProperty, so this navigation property and WorkOrderId
		/// describe the same link to a WorkOrderExt.
		/// </summary>
		public static readonly RefEntityProperty<WorkOrderExt> WorkOrderExtProperty = P<DispatchTaskExt>.RegisterRef<WorkOrderExt>(e => e.WorkOrderExt, WorkOrderIdProperty);
		public WorkOrderExt WorkOrderExt {
			get { return GetRefEntity(WorkOrderExtProperty); }
			set { SetRefEntity(WorkOrderExtProperty, value); }
		}
		
		/// <summary>
		/// 已报工数量
		/// </summary>
		[Label("已报工数量")]
		public static readonly Property<decimal>  ReportQtyProperty = P<DispatchTaskExt>.Register<decimal>(e => e.ReportQty );
		
		/// <summary>
		/// 已报工数量
		/// </summary>
		public decimal ReportQty {
			get { return GetProperty<decimal>(ReportQtyProperty); }
			set { SetProperty(ReportQtyProperty, value); }
		}
		
		/// <summary>
		/// 任务数量
		/// </summary>
		[Label("任务数量")]
		public static readonly Property<decimal>  DispatchQtyProperty = P<DispatchTaskExt>.Register<decimal>(e => e.DispatchQty );
		
		/// <summary>
		/// 任务数量
		/// </summary>
		public decimal DispatchQty {
			get { return GetProperty<decimal>(DispatchQtyProperty); }
			set { SetProperty(DispatchQtyProperty, value); }
		}
		
		/// <summary>
		/// 已派工数量
		/// </summary>
		[Label("已派工数量")]
		public static readonly Property<decimal>  SendQtyProperty = P<DispatchTaskExt>.Register<decimal>(e => e.SendQty );
		
		/// <summary>
		/// 已派工数量
		/// </summary>
		public decimal SendQty {
			get { return GetProperty<decimal>(SendQtyProperty); }
			set { SetProperty(SendQtyProperty, value); }
		}
		
		/// <summary>
		/// 上传ERP报工数
		/// </summary>
		[Label("上传ERP报工数")]
		public static readonly Property<decimal>  UploadErpQtyProperty = P<DispatchTaskExt>.Register<decimal>(e => e.UploadErpQty );
		
		/// <summary>
		/// 上传ERP报工数
		/// </summary>
		public decimal UploadErpQty {
			get { return GetProperty<decimal>(UploadErpQtyProperty); }
			set { SetProperty(UploadErpQtyProperty, value); }
		}
		
		/// <summary>
		/// ERP报工成功数
		/// </summary>
		[Label("ERP报工成功数")]
		public static readonly Property<decimal>  ErpSuccessQtyProperty = P<DispatchTaskExt>.Register<decimal>(e => e.ErpSuccessQty );
		
		/// <summary>
		/// ERP报工成功数
		/// </summary>
		public decimal ErpSuccessQty {
			get { return GetProperty<decimal>(ErpSuccessQtyProperty); }
			set { SetProperty(ErpSuccessQtyProperty, value); }
		}
		
		/// <summary>
		/// ERPKEY
		/// </summary>
		[Label("ERPKEY")]
		public static readonly Property<string>  ErpKeyProperty = P<DispatchTaskExt>.Register<string>(e => e.ErpKey );
		
		/// <summary>
		/// ERPKEY
		/// </summary>
		public string ErpKey {
			get { return GetProperty<string>(ErpKeyProperty); }
			set { SetProperty(ErpKeyProperty, value); }
		}
		
		#endregion
	}

	/// <summary>
	/// Repeats the names and values of DispatchTaskStatus without its aliases, so a cast between
	/// the two enums keeps the meaning, e.g. (DispatchTaskStatusExt)DispatchTaskStatus.Executing is
	/// Executing, value 30.
	/// </summary>
	public enum DispatchTaskStatusExt {
		
		/// <summary>
		/// 待派工
		/// </summary>
		[Label("待派工")]
		ToDispatch = 0,
		
		/// <summary>
		/// 派工中
		/// </summary>
		[Label("派工中")]
		Dispatching = 10,
		
		/// <summary>
		/// 已派工
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("已派工")]
		Dispatched = 20,
		
		/// <summary>
		/// 执行中
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("执行中")]
		Executing = 30,
		
		/// <summary>
		/// 暂停
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("暂停")]
		Pause = 40,
		
		/// <summary>
		/// 已关闭
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("已关闭")]
		Closed = 50,
		
		/// <summary>
		/// 已完成
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("已完成")]
		Finished = 60,
	}
}
namespace CYVIVO.MES.TaskManagement.Dispatchs {

	/// <summary>
	/// Main members rise in steps of 10 from 0 to 60, and only those from Dispatched on carry the
	/// CriteriaEntity category. Aliases below are the same values, not new states: Completed ==
	/// Dispatched == 20, so comparisons treat them alike, a switch cannot list both as cases, and
	/// ToString on 20 may return any of its names.
	/// </summary>
	public enum DispatchTaskStatus {
		
		/// <summary>
		/// 待派工
		/// </summary>
		[Label("待派工")]
		ToDispatch = 0,
		
		/// <summary>
		/// 派工中
		/// </summary>
		[Label("派工中")]
		Dispatching = 10,
		
		/// <summary>
		/// 已派工
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("已派工")]
		Dispatched = 20,
		
		/// <summary>
		/// 执行中
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("执行中")]
		Executing = 30,
		
		/// <summary>
		/// 暂停
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("暂停")]
		Pause = 40,
		
		/// <summary>
		/// 已关闭
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("已关闭")]
		Closed = 50,
		
		/// <summary>
		/// 已完成
		/// </summary>
		[Category("CriteriaEntity")]
		[Label("已完成")]
		Finished = 60,
		// 调用方的别名
		Initial = ToDispatch, UnAssign = ToDispatch, Created = ToDispatch, Waitting = ToDispatch,
		/// <summary>
		/// Open and Prepared both equal Dispatching, 10.
		/// </summary>
		Open = Dispatching, Prepared = Dispatching,
		// 023 派工完成（DispatchTasks）时置 Completed，撤销派工、开工只认已派工
		WorkPrepare = Dispatched, Completed = Dispatched,
		/// <summary>
		/// Hold and Closing map to Pause, 40, not to Closed, so a task set to Closing compares
		/// equal to a paused one.
		/// </summary>
		Hold = Pause, Closing = Pause,
		Close = Closed,
		/// <summary>
		/// Transfered is Finished, 60, while Stop is Closed, 50, so the two are different states.
		/// </summary>
		Transfered = Finished, Stop = Closed,
		// 036 报工：未开工（已派工）、执行中、暂停
		NotStarted = Dispatched, Running = Executing, Paused = Pause,
		// 030 维修采集：已报工、生产中的任务可报修
		Reported = Finished, InProductions = Executing,
	}

	/// <summary>
	/// The aliases at the end reuse the three values: None and UnMerged are Normal (0), MergedChild
	/// is Merged (1), MergedParent is MergeRows (2).
	/// </summary>
	public enum MergedStatus {
		
		/// <summary>
		/// 正常
		/// </summary>
		[Label("正常")]
		Normal = 0,
		
		/// <summary>
		/// 已合并
		/// </summary>
		[Label("已合并")]
		Merged = 1,
		
		/// <summary>
		/// 合并行
		/// </summary>
		[Label("合并行")]
		MergeRows = 2,
		// 调用方的别名
		None = Normal, UnMerged = Normal, MergedChild = Merged, MergedParent = MergeRows,
	}
}
