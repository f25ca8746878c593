/*
 * Persists one small item label: the process and machine it belongs to, their codes and names as
 * plain text, and the model, color, batch and a print remark. The references and their text copies
 * are separate registered properties, so nothing here keeps the codes in step with the referenced
 * Process or WipResource. SmallItemLabelConfig maps every registered property to the
 * SMALL_ITEM_LABEL table, and SmallItemLabelPrintable prints these rows.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.Core.Processs;
using CYVIVO.Common.Prints;
using CYVIVO.CSM;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Packages.ItemLabels
{
    #region Entity

    /// <summary>
    /// Laid out like ItemSumLabel for process and machine, but carries model, color and batch
    /// instead of quantities, work orders or operator data.
    /// </summary>
    [Serializable, RootEntity, Label("小标签")]
    public class SmallItemLabel : DataEntity
    {


        #region ProcessId 工序

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<SmallItemLabel>.RegisterRefId(e => e.ProcessId, ReferenceType.Extend);
        /// <summary>
        /// Null leaves the label without a process; ProcessCode and ProcessName can still be set on
        /// their own.
        /// </summary>
        public Double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// Bound to ProcessIdProperty, so the Process entity and its id are two views of one
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<SmallItemLabel>.RegisterRef(e => e.Process, ProcessIdProperty);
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
        public static readonly IRefIdProperty MachineIdProperty = P<SmallItemLabel>.RegisterRefId(e => e.MachineId, ReferenceType.Extend);
        /// <summary>
        /// Nullable id of the WipResource behind Machine; null means no machine is linked.
        /// </summary>
        public Double? MachineId
        {
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
        /// <summary>
        /// Both machine registrations carry the same 机台号 label text.
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<SmallItemLabel>.RegisterRef(e => e.Machine, MachineIdProperty);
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
        /// Kept as its own column and not filled from Process by anything here, so callers set it
        /// alongside ProcessId.
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<String> ProcessCodeProperty = P<SmallItemLabel>.Register(e => e.ProcessCode);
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
        public static readonly Property<String> ProcessNameProperty = P<SmallItemLabel>.Register(e => e.ProcessName);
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
        public static readonly Property<String> MachineCodeProperty = P<SmallItemLabel>.Register(e => e.MachineCode);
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
        public static readonly Property<String> MachineNameProperty = P<SmallItemLabel>.Register(e => e.MachineName);
        /// <summary>
        /// 机台名称
        /// </summary> 
        public String MachineName
        {
            get { return GetProperty(MachineNameProperty); }
            set { this.SetProperty(MachineNameProperty, value); }
        }

        #endregion

        #region Model 型号

        /// <summary>
        /// Model, Color and Batch are free text with no length limit declared here, unlike
        /// PrintRemark.
        /// </summary>
        [Label("型号")]
        public static readonly Property<String> ModelProperty = P<SmallItemLabel>.Register(e => e.Model);
        /// <summary>
        /// 型号
        /// </summary> 
        public String Model
        {
            get { return GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }

        #endregion

        #region Color 颜色

        [Label("颜色")]
        public static readonly Property<String> ColorProperty = P<SmallItemLabel>.Register(e => e.Color);
        /// <summary>
        /// 颜色
        /// </summary> 
        public String Color
        {
            get { return GetProperty(ColorProperty); }
            set { this.SetProperty(ColorProperty, value); }
        }

        #endregion

        #region Batch 批次

        [Label("批次")]
        public static readonly Property<String> BatchProperty = P<SmallItemLabel>.Register(e => e.Batch);
        /// <summary>
        /// 批次
        /// </summary> 
        public String Batch
        {
            get { return GetProperty(BatchProperty); }
            set { this.SetProperty(BatchProperty, value); }
        }

        #endregion

        #region PrintRemark 打印备注

        [Label("打印备注")]
        [MaxLength(2000)]
        public static readonly Property<String> PrintRemarkProperty = P<SmallItemLabel>.Register(e => e.PrintRemark);
        /// <summary>
        /// 显示在打印机里的备注
        /// </summary> 
        public String PrintRemark
        {
            get { return GetProperty(PrintRemarkProperty); }
            set { this.SetProperty(PrintRemarkProperty, value); }
        }

        #endregion

    }

    #endregion

    #region

    /// <summary>
    /// MapAllProperties maps every property registered on SmallItemLabel to SMALL_ITEM_LABEL, so a
    /// newly registered property joins the mapping without changes here.
    /// </summary>
    internal class SmallItemLabelConfig : EntityConfig<SmallItemLabel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SMALL_ITEM_LABEL").MapAllProperties();
            Meta.EnablePhantoms();

        }
    }
    #endregion
}
