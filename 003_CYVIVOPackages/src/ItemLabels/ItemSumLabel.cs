/*
 * Persists one summary label: the process and machine it was made on, the work orders it covers, a
 * total quantity, and the operator and work group. Process and machine are held twice, once as
 * references through nullable ids and once as plain code and name strings, and nothing here copies
 * one into the other. ItemSumLabelConfig maps every registered property to the ITEM_SUM_LABEL
 * table, and ItemSumLabelPrintable turns these rows into printed labels.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

namespace CYVIVO.Packages.ItemLabels
{

    /// <summary>
    /// Each field below follows the same pattern: a static property registration that the framework
    /// uses for metadata and column mapping, and an instance property that reads and writes through
    /// it.
    /// </summary>
    [Serializable, RootEntity, Label("汇总标签")]
    public class ItemSumLabel : DataEntity
    {


        #region ProcessId 工序

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ItemSumLabel>.RegisterRefId(e => e.ProcessId, ReferenceType.Extend);
        /// <summary>
        /// Null means the label has no process reference; the ProcessCode and ProcessName text can
        /// still be set on their own.
        /// </summary>
        public Double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// Built on ProcessIdProperty, so the Process entity and ProcessId describe one reference;
        /// assigning either one sets the link.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ItemSumLabel>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary> 
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        #endregion

        #region MachineId 机台号


        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ItemSumLabel>.RegisterRefId(e => e.MachineId, ReferenceType.Extend);
        /// <summary>
        /// Same nullable-id pattern as ProcessId, pointing at a WipResource; null leaves the label
        /// without a machine reference.
        /// </summary>
        public Double? MachineId
        {
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
        /// <summary>
        /// The id and the entity registration both carry the 机台号 label text, so they share one
        /// caption.
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ItemSumLabel>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号
        /// </summary> 
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        #endregion

        #region ProcessCode 工序编码

        /// <summary>
        /// Stored as its own column and not filled from Process by anything here, so whoever writes
        /// the label must keep it in step with ProcessId.
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<String> ProcessCodeProperty = P<ItemSumLabel>.Register(e => e.ProcessCode);
        /// <summary>
        /// 工序编码
        /// </summary> 
        public String ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
            set { this.SetProperty(ProcessCodeProperty, value); }
        }

        #endregion

        #region ProcessName 工序名称

        [Label("工序名称")]
        public static readonly Property<String> ProcessNameProperty = P<ItemSumLabel>.Register(e => e.ProcessName);
        /// <summary>
        /// 工序名称
        /// </summary> 
        public String ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
            set { this.SetProperty(ProcessNameProperty, value); }
        }

        #endregion

        #region MachineCode 机台编码

        [Label("机台编码")]
        public static readonly Property<String> MachineCodeProperty = P<ItemSumLabel>.Register(e => e.MachineCode);
        /// <summary>
        /// 机台编码
        /// </summary> 
        public String MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
            set { this.SetProperty(MachineCodeProperty, value); }
        }

        #endregion

        #region MachineName 机台名称

        [Label("机台名称")]
        public static readonly Property<String> MachineNameProperty = P<ItemSumLabel>.Register(e => e.MachineName);
        /// <summary>
        /// 机台名称
        /// </summary> 
        public String MachineName
        {
            get { return GetProperty(MachineNameProperty); }
            set { this.SetProperty(MachineNameProperty, value); }
        }

        #endregion

        #region WorkOrderNos 工单号

        /// <summary>
        /// One string for possibly several orders; the sample data in ItemSumLabelPrintable joins
        /// them with commas, as in "MO001,MO002,MO003".
        /// </summary>
        [Label("工单号")]
        public static readonly Property<String> WorkOrderNosProperty = P<ItemSumLabel>.Register(e => e.WorkOrderNos);
        /// <summary>
        /// 工单号
        /// </summary> 
        public String WorkOrderNos
        {
            get { return GetProperty(WorkOrderNosProperty); }
            set { this.SetProperty(WorkOrderNosProperty, value); }
        }

        #endregion

        #region SumQty 汇总数量

        /// <summary>
        /// A non-nullable Decimal, so a label created without a quantity holds 0 rather than null.
        /// </summary>
        [Label("汇总数量")]
        public static readonly Property<Decimal> SumQtyProperty = P<ItemSumLabel>.Register(e => e.SumQty);
        /// <summary>
        /// 汇总数量
        /// </summary> 
        public Decimal SumQty
        {
            get { return GetProperty(SumQtyProperty); }
            set { this.SetProperty(SumQtyProperty, value); }
        }

        #endregion

        #region ProductName 产品名称

        [Label("产品名称")]
        public static readonly Property<String> ProductNameProperty = P<ItemSumLabel>.Register(e => e.ProductName);
        /// <summary>
        /// 产品名称
        /// </summary> 
        public String ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }

        #endregion

        #region OperatorCode 操作人工号

        /// <summary>
        /// Operator and work group are plain text pairs with no reference id, so they are not
        /// linked to any entity.
        /// </summary>
        [Label("操作人工号")]
        public static readonly Property<String> OperatorCodeProperty = P<ItemSumLabel>.Register(e => e.OperatorCode);
        /// <summary>
        /// 操作人工号
        /// </summary> 
        public String OperatorCode
        {
            get { return GetProperty(OperatorCodeProperty); }
            set { this.SetProperty(OperatorCodeProperty, value); }
        }

        #endregion

        #region OperatorName 操作人名称

        [Label("操作人名称")]
        public static readonly Property<String> OperatorNameProperty = P<ItemSumLabel>.Register(e => e.OperatorName);
        /// <summary>
        /// 操作人名称
        /// </summary> 
        public String OperatorName
        {
            get { return GetProperty(OperatorNameProperty); }
            set { this.SetProperty(OperatorNameProperty, value); }
        }

        #endregion

        #region WorkGroupCode 班组编码

        [Label("班组编码")]
        public static readonly Property<String> WorkGroupCodeProperty = P<ItemSumLabel>.Register(e => e.WorkGroupCode);
        /// <summary>
        /// 班组编码
        /// </summary> 
        public String WorkGroupCode
        {
            get { return GetProperty(WorkGroupCodeProperty); }
            set { this.SetProperty(WorkGroupCodeProperty, value); }
        }

        #endregion

        #region WorkGroupName 班组名称

        [Label("班组名称")]
        public static readonly Property<String> WorkGroupNameProperty = P<ItemSumLabel>.Register(e => e.WorkGroupName);
        /// <summary>
        /// 班组名称
        /// </summary> 
        public String WorkGroupName
        {
            get { return GetProperty(WorkGroupNameProperty); }
            set { this.SetProperty(WorkGroupNameProperty, value); }
        }

        #endregion

    }

    #region

    /// <summary>
    /// MapAllProperties maps every property registered on ItemSumLabel, so adding a new
    /// registration also adds it to the ITEM_SUM_LABEL mapping without changes here.
    /// </summary>
    internal class ItemSumLabelConfig : EntityConfig<ItemSumLabel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ITEM_SUM_LABEL").MapAllProperties();
            Meta.EnablePhantoms();

        }
    }
    #endregion

}
