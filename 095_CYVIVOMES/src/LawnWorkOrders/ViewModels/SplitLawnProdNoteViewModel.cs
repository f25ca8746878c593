/*
 * Holds the input for splitting a lawn production note. It keeps the original note's id and
 * number, the process name, the original machine and a second machine, all on a ViewModel with no
 * logic of its own. Each machine is stored as a pair. RegisterRefId creates a nullable double id
 * property, and RegisterRef creates a WipResource entity property bound to that same id property.
 * Each pair therefore describes a single reference and must be kept consistent.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
	/// <summary>
	/// 草坪拆分生产通知单ViewModel
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("草坪拆分生产通知单ViewModel")]
	public class SplitLawnProdNoteViewModel : ViewModel
	{
		/// <summary>
		/// 原生产通知单Id
		/// </summary>
		[Label("原生产通知单Id")]
		public static readonly Property<double> OriginalProdNoteIdProperty = P<SplitLawnProdNoteViewModel>.Register(e => e.OriginalProdNoteId);

		public double OriginalProdNoteId

		{
			// Scalar properties go through GetProperty and SetProperty, while the machine
			// references below use the RefId and RefEntity accessors.
			get { return this.GetProperty(OriginalProdNoteIdProperty); }
			set { this.SetProperty(OriginalProdNoteIdProperty, value); }
		}

		/// <summary>
		/// 原生产通知单号
		/// </summary>
		[Label("原生产通知单号")]
		public static readonly Property<string> OriginalProdNoteNoProperty = P<SplitLawnProdNoteViewModel>.Register(e => e.OriginalProdNoteNo);

		public string OriginalProdNoteNo

		{
			get { return this.GetProperty(OriginalProdNoteNoProperty); }
			set { this.SetProperty(OriginalProdNoteNoProperty, value); }
		}


		/// <summary>
		/// 工序名字
		/// </summary>
		[Label("工序名字")]
		public static readonly Property<string> ProcessNameProperty = P<SplitLawnProdNoteViewModel>.Register(e => e.ProcessName); 

		/// <summary>
		/// Process name as free text; no reference to a process entity is registered.
		/// </summary>
		public string ProcessName
		{
			get { return this.GetProperty(ProcessNameProperty); }
			set { this.SetProperty(ProcessNameProperty, value); }
		}

		/// <summary>
		/// 原机台Id
		/// </summary>
		[Label("原机台号")]
		public static readonly IRefIdProperty OriginalMachineIdProperty = P<SplitLawnProdNoteViewModel>.RegisterRefId(e => e.OriginalMachineId);

		/// <summary>
		/// Nullable id, so null means no original machine is set; it shares
		/// OriginalMachineIdProperty with OriginalMachine.
		/// </summary>
		public double? OriginalMachineId
		{
			get { return this.GetRefNullableId(OriginalMachineIdProperty); }
			set { this.SetRefNullableId(OriginalMachineIdProperty, value); }
		}

		/// <summary>
		/// 机台
		/// </summary>
		public static readonly RefEntityProperty<WipResource> OriginalMachineProperty = P<SplitLawnProdNoteViewModel>.RegisterRef(e => e.OriginalMachine, OriginalMachineIdProperty);

		/// <summary>
		/// Registered with OriginalMachineIdProperty, so this entity and OriginalMachineId are two
		/// views of one reference.
		/// </summary>
		public WipResource OriginalMachine
		{
			get { return this.GetRefEntity(OriginalMachineProperty); }
			set { this.SetRefEntity(OriginalMachineProperty, value); }
		}


		/// <summary>
		/// 机台Id
		/// </summary>
		[Label("机台号")]
		public static readonly IRefIdProperty MachineIdProperty = P<SplitLawnProdNoteViewModel>.RegisterRefId(e => e.MachineId);

		/// <summary>
		/// Id of the second machine reference, kept separate from the original machine and likewise
		/// null when none is chosen.
		/// </summary>
		public double? MachineId
		{
			get { return this.GetRefNullableId(MachineIdProperty); }
			set { this.SetRefNullableId(MachineIdProperty, value); }
		}

		/// <summary>
		/// 机台
		/// </summary>
		[Label("机台号")]
		public static readonly RefEntityProperty<WipResource> MachineProperty = P<SplitLawnProdNoteViewModel>.RegisterRef(e => e.Machine, MachineIdProperty);

		/// <summary>
		/// Entity side of MachineIdProperty; unlike OriginalMachineProperty it also carries the
		/// label "机台号".
		/// </summary>
		public WipResource Machine
		{
			get { return this.GetRefEntity(MachineProperty); }
			set { this.SetRefEntity(MachineProperty, value); }
		}
	}
}
