/*
 * Declares the persisted daily OEE row for one machine. It holds a shift date, foreign keys to a
 * WipResource machine and a Process, the time and quantity figures, and read-only view properties
 * that read code and name through those references. OeeRecordController builds one per
 * stored-procedure row and saves it, matching existing rows by ShiftDate and MachineId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.Oees
{
	/// <summary>
	/// 机台OEE
	/// </summary>
	[RootEntity]
	[Label("机台每日OEE记录")]
	[Serializable]
	public class OeeRecord : DataEntity
	{
		/// <summary>
		/// Together with MachineId this is the key the controller uses to find an existing row; the
		/// controller sets it to a date with no time part.
		/// </summary>
		[Label("班次日期")]
		public static readonly Property<DateTime> ShiftDateProperty = P<OeeRecord>.Register(e => e.ShiftDate);
		/// <summary>
		/// 班次日期
		/// </summary>
		public DateTime ShiftDate { get => GetProperty(ShiftDateProperty); set => this.SetProperty(ShiftDateProperty, value); }

		/// <summary>
		/// Machine keys are held as Double, so the controller parses the MACHINEID column with
		/// Double.TryParse; a value that fails to parse leaves this at its default.
		/// </summary>
		[Label("机台号")]
		public static readonly IRefIdProperty MachineIdProperty = P<OeeRecord>.RegisterRefId(e => e.MachineId);
		/// <summary>
		/// 机台号的外键
		/// </summary>
		public Double MachineId { get => this.GetRefId(MachineIdProperty); set => SetRefId(MachineIdProperty, value); }
		/// <summary>
		/// Resolved from MachineId when first read rather than stored separately; MachineCode and
		/// MachineName read through it.
		/// </summary>
		[Label("机台号")]
		public static readonly RefEntityProperty<WipResource> MachineProperty = P<OeeRecord>.RegisterRef(e => e.Machine, MachineIdProperty);
		/// <summary>
		/// 机台号实体对象（按需加载）
		/// </summary>
		public WipResource Machine { get => this.GetRefEntity(MachineProperty); set => this.SetRefEntity(MachineProperty, value); }

		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<OeeRecord>.RegisterRefId(e => e.ProcessId);
		/// <summary>
		/// 工序的外键
		/// </summary>
		public Double ProcessId { get => this.GetRefId(ProcessIdProperty); set => SetRefId(ProcessIdProperty, value); }
		/// <summary>
		/// Has no Label attribute, unlike the other registered properties; it resolves the Process
		/// from ProcessId and feeds ProcessCode and ProcessName.
		/// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty = P<OeeRecord>.RegisterRef(e => e.Process, ProcessIdProperty);
		/// <summary>
		/// 工序实体对象（按需加载）
		/// </summary>
		public Process Process { get =>  this.GetRefEntity(ProcessProperty); set => this.SetRefEntity(ProcessProperty, value); }

		/// <summary>
		/// Filled from the stored procedure's ATIME column; no unit is fixed on this side.
		/// </summary>
		[Label("负荷时间")]
		public static readonly Property<decimal> LoadingTimesProperty = P<OeeRecord>.Register(e => e.LoadingTimes);
		/// <summary>
		/// 负荷时间
		/// </summary>
		public decimal LoadingTimes { get => GetProperty(LoadingTimesProperty); set => this.SetProperty(LoadingTimesProperty, value); }

		/// <summary>
		/// Filled from WORKINGTIME and kept alongside LoadingTimes rather than derived from it.
		/// </summary>
		[Label("运行时间")]
		public static readonly Property<decimal> WorkingTimesProperty = P<OeeRecord>.Register(e => e.WorkingTimes);
		/// <summary>
		/// 运行时间
		/// </summary>
		public decimal WorkingTimes { get => GetProperty(WorkingTimesProperty); set => this.SetProperty(WorkingTimesProperty, value); }

		[Label("实际产量")]
		public static readonly Property<decimal> ActualQtyProperty = P<OeeRecord>.Register(e => e.ActualQty);
		/// <summary>
		/// 实际产量
		/// </summary>
		public decimal ActualQty { get => GetProperty(ActualQtyProperty); set => this.SetProperty(ActualQtyProperty, value); }
		/// <summary>
		/// Filled from THERYQTY and stored as given, not computed from the time figures.
		/// </summary>
		[Label("理论产量")]
		public static readonly Property<decimal> TheoryQtyProperty = P<OeeRecord>.Register(e => e.TheoryQty);
		/// <summary>
		/// 理论产量
		/// </summary>
		public decimal TheoryQty { get => GetProperty(TheoryQtyProperty); set => this.SetProperty(TheoryQtyProperty, value); }

		[Label("合格数量")]
		public static readonly Property<decimal> OkQtyProperty = P<OeeRecord>.Register(e => e.OkQty);
		/// <summary>
		/// 合格数量
		/// </summary>
		public decimal OkQty { get => GetProperty(OkQtyProperty); set => this.SetProperty(OkQtyProperty, value); }

		[Label("不合格数量")]
		public static readonly Property<decimal> NgQtyProperty = P<OeeRecord>.Register(e => e.NgQty);
		/// <summary>
		/// 不合格数量
		/// </summary>
		public decimal NgQty { get => GetProperty(NgQtyProperty); set => this.SetProperty(NgQtyProperty, value); }

		/// <summary>
		/// Comes straight from the stored procedure's OEE column and is not recomputed from the
		/// times or quantities held on this record.
		/// </summary>
		[Label("OEE")]
		public static readonly Property<decimal> OeeProperty = P<OeeRecord>.Register(e => e.Oee);
		/// <summary>
		/// OEE
		/// </summary>
		public decimal Oee { get => GetProperty(OeeProperty); set => this.SetProperty(OeeProperty, value); }

		/// <summary>
		/// View property with no setter and no column of its own; it returns the referenced
		/// machine's Code through Machine.
		/// </summary>
		[Label("机台编码")]
		public static readonly Property<string> MachineCodeProperty = P<OeeRecord>.RegisterView(e => e.MachineCode, p => p.Machine.Code);
		/// <summary>
		/// 机台编码
		/// </summary>
		public string MachineCode => this.GetProperty(MachineCodeProperty);

		[Label("机台名称")]
		public static readonly Property<string> MachineNameProperty = P<OeeRecord>.RegisterView(e => e.MachineName, p => p.Machine.Name);
		/// <summary>
		/// 机台名称
		/// </summary>
		public string MachineName => this.GetProperty(MachineNameProperty);

		/// <summary>
		/// Same view pattern as MachineCode, reading Code from the referenced Process.
		/// </summary>
		[Label("工序编码")]
		public static readonly Property<string> ProcessCodeProperty = P<OeeRecord>.RegisterView(e => e.ProcessCode, p => p.Process.Code);
		/// <summary>
		/// 工序编码
		/// </summary>
		public string ProcessCode => this.GetProperty(ProcessCodeProperty);

		[Label("工序名称")]
		public static readonly Property<string> ProcessNameProperty = P<OeeRecord>.RegisterView(e => e.ProcessName, p => p.Process.Name);
		/// <summary>
		/// 工序名称
		/// </summary>
		public string ProcessName => this.GetProperty(ProcessNameProperty);
	}
}
