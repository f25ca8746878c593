/*
 * Defines a stored root entity for one mixed-batch record. It links to a process, a machine, an
 * item, an inspecting employee and a factory, and holds batch numbers, quantity, colour fields and
 * a production date. Each link is kept as a Double id plus an entity property registered against
 * that id, so the id and the loaded entity are two views of one reference. Item code, name and
 * specification model are view properties read through the Item link rather than stored on the
 * record. SilkMixedBatchRecordController.GetList filters these records with the criteria type
 * named in the attribute, and SilkMixedBatchRecordConfig maps every property to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Tech.Processs;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;


namespace CYVIVO.MES.SilkMixedBatchRecords
{
	/// <summary>
	/// 草丝混批记录
	/// </summary>
	[Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SilkMixedBatchRecordCriteria))]
    [Label("草丝混批记录")]
	public class SilkMixedBatchRecord : DataEntity
	{
		#region 属性

		///<summary>
		///工序
		///</summary>
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<SilkMixedBatchRecord>.RegisterRefId<Double>(e => e.ProcessId);
		///<summary>
		///工序
		///</summary>
		public static readonly RefEntityProperty<Process> ProcessProperty = P<SilkMixedBatchRecord>.RegisterRef(e => e.Process, ProcessIdProperty);
		///<summary>
		///工序
		///</summary>
		[Label("工序")]
		public Double?  ProcessId
		{
			// The process link is optional: the id is read as Double?, so null means no process is
			// linked.
			get { return (Double?)this.GetRefNullableId(ProcessIdProperty); }
			set { this.SetRefNullableId(ProcessIdProperty, value); }
		}
		///<summary>
		///工序
		///</summary>
		public Process Process 
		{
			// ProcessProperty is registered with ProcessIdProperty, so assigning the entity here
			// and assigning ProcessId both go through the same link.
			get { return this.GetRefEntity(ProcessProperty); }
			set { this.SetRefEntity(ProcessProperty, value); }
		}

		///<summary>
		///机台号
		///</summary>
		[Label("机台号")]
		public static readonly IRefIdProperty MachineIdProperty = P<SilkMixedBatchRecord>.RegisterRefId<Double>(e => e.MachineId);
		///<summary>
		///机台号
		///</summary>
		[Label("机台号")]
		public static readonly RefEntityProperty<WipResource> MachineProperty = P<SilkMixedBatchRecord>.RegisterRef(e => e.Machine, MachineIdProperty);
		///<summary>
		///机台号
		///</summary>
		[Label("机台号")]
		public Double?  MachineId
		{
			// The machine link is nullable like the process link; GetList matches on this id only
			// when the criteria supplies a machine.
			get { return (Double?)this.GetRefNullableId(MachineIdProperty); }
			set { this.SetRefNullableId(MachineIdProperty, value); }
		}
		///<summary>
		///机台号
		///</summary>
		public WipResource Machine 
		{
			get { return this.GetRefEntity(MachineProperty); }
			set { this.SetRefEntity(MachineProperty, value); }
		}

		///<summary>
		///生产批次号
		///</summary>
		[Label("生产批次号")]
		[Required]
		public static readonly Property<String> ProductionBatchNoProperty = P<SilkMixedBatchRecord>.Register(e => e.ProductionBatchNo);
		///<summary>
		///生产批次号
		///</summary>
		[Label("生产批次号")]
		public String ProductionBatchNo 
		{
			// The static property for the batch number is marked Required; GetList matches it by
			// substring, not exact value.
			get { return this.GetProperty(ProductionBatchNoProperty); }
			set { this.SetProperty(ProductionBatchNoProperty, value); }
		}

		///<summary>
		///物料
		///</summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<SilkMixedBatchRecord>.RegisterRefId<Double>(e => e.ItemId);
		///<summary>
		///物料
		///</summary>
		[Label("物料")]
		public static readonly RefEntityProperty<Item> ItemProperty = P<SilkMixedBatchRecord>.RegisterRef(e => e.Item, ItemIdProperty);
		///<summary>
		///物料
		///</summary>
		[Label("物料")]
		public Double  ItemId
		{
			// ItemId uses the non-nullable accessors, unlike the other links, so it is read as a
			// plain Double. GetList treats a criteria ItemId of 0 or less as "no item filter".
			get { return (Double)this.GetRefId(ItemIdProperty); }
			set { this.SetRefId(ItemIdProperty, value); }
		}
		///<summary>
		///物料
		///</summary>
		public Item Item 
		{
			// ItemCode, ItemName and ItemSpecificationModel are declared as paths through this
			// reference.
			get { return this.GetRefEntity(ItemProperty); }
			set { this.SetRefEntity(ItemProperty, value); }
		}

		///<summary>
		///物料编码
		///</summary>
		[Label("物料编码")]
		public static readonly Property<String> ItemCodeProperty = P<SilkMixedBatchRecord>.RegisterView(e => e.ItemCode, p => p.Item.Code);
		///<summary>
		///物料编码
		///</summary>
		[Label("物料编码")]
		public String ItemCode 
		{
			// RegisterView binds ItemCode to Item.Code, so its value comes through the Item link.
			// GetList eager-loads view properties so that returned records carry it.
			get { return this.GetProperty(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}

		///<summary>
		///物料名称
		///</summary>
		[Label("物料名称")]
		public static readonly Property<String> ItemNameProperty = P<SilkMixedBatchRecord>.RegisterView(e => e.ItemName, p => p.Item.Name);
		///<summary>
		///物料名称
		///</summary>
		[Label("物料名称")]
		public String ItemName 
		{
			get { return this.GetProperty(ItemNameProperty); }
			set { this.SetProperty(ItemNameProperty, value); }
		}

		///<summary>
		///规格型号
		///</summary>
		[Label("规格型号")]
		public static readonly Property<String> ItemSpecificationModelProperty = P<SilkMixedBatchRecord>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
		///<summary>
		///规格型号
		///</summary>
		[Label("规格型号")]
		public String ItemSpecificationModel 
		{
			// Only a getter is exposed, unlike ItemCode and ItemName, so the specification model
			// can be read here but not assigned. GetList filters on Item.SpecificationModel
			// directly.
			get { return this.GetProperty(ItemSpecificationModelProperty); }
		}

		///<summary>
		///库存批次
		///</summary>
		[Label("库存批次")]
		public static readonly Property<String> LotCodeProperty = P<SilkMixedBatchRecord>.Register(e => e.LotCode);
		///<summary>
		///库存批次
		///</summary>
		[Label("库存批次")]
		public String LotCode 
		{
			get { return this.GetProperty(LotCodeProperty); }
			set { this.SetProperty(LotCodeProperty, value); }
		}

		///<summary>
		///数量
		///</summary>
		[Label("数量")]
		public static readonly Property<Decimal> QtyProperty = P<SilkMixedBatchRecord>.Register(e => e.Qty);
		///<summary>
		///数量
		///</summary>
		[Label("数量")]
		public Decimal Qty 
		{
			// Qty is a non-nullable Decimal, so it always holds a number; no range check is
			// applied in this class.
			get { return this.GetProperty(QtyProperty); }
			set { this.SetProperty(QtyProperty, value); }
		}

		///<summary>
		///色母号
		///</summary>
		[Label("色母号")]
		public static readonly Property<String> ColorMasterBatchProperty = P<SilkMixedBatchRecord>.Register(e => e.ColorMasterBatch);
		///<summary>
		///色母号
		///</summary>
		[Label("色母号")]
		public String ColorMasterBatch 
		{
			// The colour master batch is free text that GetList matches by substring.
			get { return this.GetProperty(ColorMasterBatchProperty); }
			set { this.SetProperty(ColorMasterBatchProperty, value); }
		}

		///<summary>
		///色母附加值
		///</summary>
		[Label("色母附加值")]
		public static readonly Property<String> ColorAddedValueProperty = P<SilkMixedBatchRecord>.Register(e => e.ColorAddedValue);
		///<summary>
		///色母附加值
		///</summary>
		[Label("色母附加值")]
		public String ColorAddedValue 
		{
			// The colour added value is stored as a string, not a number, so no arithmetic or
			// range rule applies to it here.
			get { return this.GetProperty(ColorAddedValueProperty); }
			set { this.SetProperty(ColorAddedValueProperty, value); }
		}

		///<summary>
		///质检人
		///</summary>
		[Label("质检人")]
		public static readonly IRefIdProperty InspectorIdProperty = P<SilkMixedBatchRecord>.RegisterRefId<Double>(e => e.InspectorId);
		///<summary>
		///质检人
		///</summary>
		public static readonly RefEntityProperty<Employee> InspectorProperty = P<SilkMixedBatchRecord>.RegisterRef(e => e.Inspector, InspectorIdProperty);
		///<summary>
		///质检人
		///</summary>
		[Label("质检人")]
		public Double?  InspectorId
		{
			// The inspector is optional; GetList matches this id exactly when the criteria gives
			// one.
			get { return (Double?)this.GetRefNullableId(InspectorIdProperty); }
			set { this.SetRefNullableId(InspectorIdProperty, value); }
		}
		///<summary>
		///质检人
		///</summary>
		public Employee Inspector 
		{
			get { return this.GetRefEntity(InspectorProperty); }
			set { this.SetRefEntity(InspectorProperty, value); }
		}

		///<summary>
		///工厂
		///</summary>
		[Label("工厂")]
		[Required]
		public static readonly IRefIdProperty FactoryIdProperty = P<SilkMixedBatchRecord>.RegisterRefId<Double>(e => e.FactoryId);
		///<summary>
		///工厂
		///</summary>
		public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<SilkMixedBatchRecord>.RegisterRef(e => e.Factory, FactoryIdProperty);
		///<summary>
		///工厂
		///</summary>
		[Label("工厂")]
		public Double?  FactoryId
		{
			// The Required mark sits on FactoryIdProperty while the accessor is Double?, so a
			// missing factory reads as null here, and the Required rule on the property is what
			// demands one.
			get { return (Double?)this.GetRefNullableId(FactoryIdProperty); }
			set { this.SetRefNullableId(FactoryIdProperty, value); }
		}
		///<summary>
		///工厂
		///</summary>
		public Enterprise Factory 
		{
			get { return this.GetRefEntity(FactoryProperty); }
			set { this.SetRefEntity(FactoryProperty, value); }
		}

		///<summary>
		///生产日期
		///</summary>
		[Label("生产日期")]
		public static readonly Property<DateTime> ProductDateProperty = P<SilkMixedBatchRecord>.Register(e => e.ProductDate);
		///<summary>
		///生产日期
		///</summary>
		[Label("生产日期")]
		public DateTime ProductDate 
		{
			// ProductDate is a non-nullable DateTime, so a record always carries some date value.
			get { return this.GetProperty(ProductDateProperty); }
			set { this.SetProperty(ProductDateProperty, value); }
		}

		#endregion
	}
}
