/*
 * Describes one equipment parameter value captured during a work report, stored as a child row of
 * a ReportRecord. It points at the process step, its optional step node, the equipment account and
 * the optional equipment model parameter. The code, name, step order and step name columns are
 * read-only and are taken through those references. The parameter code, name, value, unit and
 * defect count are plain stored values. ReportController.ReportWorkOrder creates these rows by
 * adding them to ReportRecord.EquipParamList and saving the record, so a row only exists alongside
 * its parent record.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.ProcessSteps;
using CYVIVO.Equipments.EquipModels;
using EquipAccount = CYVIVO.Equipments.EquipAccounts.EquipAccount;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 报工工艺设备参数：报工时各工步设备的参数值与不良数
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("报工工艺设备参数")]
    public class ProcessEquipParam : DataEntity
    {
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes this the owner link back to the
        /// ReportRecord whose EquipParamList holds this row. The getter casts to a non-nullable
        /// double, so a parameter row always needs a parent.
        /// </summary>
        [Label("报工记录")]
        public static readonly IRefIdProperty ReportRecordIdProperty = P<ProcessEquipParam>.RegisterRefId(e => e.ReportRecordId, ReferenceType.Parent);
        public double ReportRecordId
        {
            get { return (double)GetRefId(ReportRecordIdProperty); }
            set { SetRefId(ReportRecordIdProperty, value); }
        }
        public static readonly RefEntityProperty<ReportRecord> ReportRecordProperty = P<ProcessEquipParam>.RegisterRef(e => e.ReportRecord, ReportRecordIdProperty);
        public ReportRecord ReportRecord
        {
            get { return GetRefEntity(ReportRecordProperty); }
            set { SetRefEntity(ReportRecordProperty, value); }
        }

        /// <summary>
        /// Nullable reference, unlike the step reference below. ReportWorkOrder never sets it, so
        /// rows it creates have no step node.
        /// </summary>
        [Label("工步节点")]
        public static readonly IRefIdProperty ProcessStepDurationIdProperty = P<ProcessEquipParam>.RegisterRefId(e => e.ProcessStepDurationId, ReferenceType.Normal);
        public double? ProcessStepDurationId
        {
            get { return (double?)GetRefNullableId(ProcessStepDurationIdProperty); }
            set { SetRefNullableId(ProcessStepDurationIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessStepDuration> ProcessStepDurationProperty = P<ProcessEquipParam>.RegisterRef(e => e.ProcessStepDuration, ProcessStepDurationIdProperty);
        public ProcessStepDuration ProcessStepDuration
        {
            get { return GetRefEntity(ProcessStepDurationProperty); }
            set { SetRefEntity(ProcessStepDurationProperty, value); }
        }

        /// <summary>
        /// Read-only view value taken from ProcessStepDuration.Index, so it has a value only when a
        /// step node is linked; it has no setter and cannot be assigned directly.
        /// </summary>
        [Label("工步顺序")]
        public static readonly Property<int?> DurationIndexProperty = P<ProcessEquipParam>.RegisterView(e => e.DurationIndex, p => p.ProcessStepDuration.Index);
        public int? DurationIndex
        {
            get { return GetProperty(DurationIndexProperty); }
        }

        /// <summary>
        /// Non-nullable step reference. ReportWorkOrder fills it from
        /// ProcessEquipParamViewModel.ProcessStepId, so every parameter in one view model shares
        /// the same step.
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<ProcessEquipParam>.RegisterRefId(e => e.ProcessStepId, ReferenceType.Normal);
        public double ProcessStepId
        {
            get { return (double)GetRefId(ProcessStepIdProperty); }
            set { SetRefId(ProcessStepIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessStep> ProcessStepProperty = P<ProcessEquipParam>.RegisterRef(e => e.ProcessStep, ProcessStepIdProperty);
        public ProcessStep ProcessStep
        {
            get { return GetRefEntity(ProcessStepProperty); }
            set { SetRefEntity(ProcessStepProperty, value); }
        }

        /// <summary>
        /// Read-only view of the referenced step's Name.
        /// </summary>
        [Label("工步名称")]
        public static readonly Property<string> ProcessStepNameProperty = P<ProcessEquipParam>.RegisterView(e => e.ProcessStepName, p => p.ProcessStep.Name);
        public string ProcessStepName
        {
            get { return GetProperty(ProcessStepNameProperty); }
        }

        /// <summary>
        /// Non-nullable equipment reference, filled from each detail's EquipAccountId when a report
        /// carries equipment parameters.
        /// </summary>
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<ProcessEquipParam>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<ProcessEquipParam>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// The equipment code and name below are read-only views over EquipAccount, so they follow
        /// the equipment record instead of being copied at report time.
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<ProcessEquipParam>.RegisterView(e => e.EquipAccountCode, p => p.EquipAccount.Code);
        public string EquipAccountCode
        {
            get { return GetProperty(EquipAccountCodeProperty); }
        }

        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<ProcessEquipParam>.RegisterView(e => e.EquipAccountName, p => p.EquipAccount.Name);
        public string EquipAccountName
        {
            get { return GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// Nullable link to the equipment model parameter definition, copied from the detail's
        /// EquipModelParamId.
        /// </summary>
        [Label("设备型号参数")]
        public static readonly IRefIdProperty EquipModelParamIdProperty = P<ProcessEquipParam>.RegisterRefId(e => e.EquipModelParamId, ReferenceType.Normal);
        public double? EquipModelParamId
        {
            get { return (double?)GetRefNullableId(EquipModelParamIdProperty); }
            set { SetRefNullableId(EquipModelParamIdProperty, value); }
        }
        public static readonly RefEntityProperty<EquipModelParam> EquipModelParamProperty = P<ProcessEquipParam>.RegisterRef(e => e.EquipModelParam, EquipModelParamIdProperty);
        public EquipModelParam EquipModelParam
        {
            get { return GetRefEntity(EquipModelParamProperty); }
            set { SetRefEntity(EquipModelParamProperty, value); }
        }

        /// <summary>
        /// Stored text columns, separate from EquipModelParam. ReportWorkOrder sets none of the
        /// code, name or unit fields, so it only fills them in rows built elsewhere.
        /// </summary>
        [Label("参数编码")]
        public static readonly Property<string> ParamCodeProperty = P<ProcessEquipParam>.Register(e => e.ParamCode);
        public string ParamCode
        {
            get { return GetProperty(ParamCodeProperty); }
            set { SetProperty(ParamCodeProperty, value); }
        }

        [Label("参数名称")]
        public static readonly Property<string> ParamNameProperty = P<ProcessEquipParam>.Register(e => e.ParamName);
        public string ParamName
        {
            get { return GetProperty(ParamNameProperty); }
            set { SetProperty(ParamNameProperty, value); }
        }

        /// <summary>
        /// The captured value is kept as a string, so numeric parameters are not checked or
        /// converted here; ReportWorkOrder copies the detail's Val into it unchanged.
        /// </summary>
        [Label("参数值")]
        public static readonly Property<string> ValProperty = P<ProcessEquipParam>.Register(e => e.Val);
        public string Val
        {
            get { return GetProperty(ValProperty); }
            set { SetProperty(ValProperty, value); }
        }

        [Label("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<ProcessEquipParam>.Register(e => e.UnitCode);
        public string UnitCode
        {
            get { return GetProperty(UnitCodeProperty); }
            set { SetProperty(UnitCodeProperty, value); }
        }

        [Label("单位名称")]
        public static readonly Property<string> UnitNameProperty = P<ProcessEquipParam>.Register(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// Defect count for this parameter line. ReportWorkOrder does not assign it, so it stays at
        /// its default.
        /// </summary>
        [Label("不良数")]
        public static readonly Property<decimal> PoorQtyProperty = P<ProcessEquipParam>.Register(e => e.PoorQty);
        public decimal PoorQty
        {
            get { return GetProperty(PoorQtyProperty); }
            set { SetProperty(PoorQtyProperty, value); }
        }
    }

    internal class ProcessEquipParamEntityConfig : EntityConfig<ProcessEquipParam>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to the TM_PROCESS_EQUIP_PARAM table; the read-only
            // view properties are mapped too.
            Meta.MapTable("TM_PROCESS_EQUIP_PARAM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
