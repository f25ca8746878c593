/*
 * Holds the filter values for querying glue patrol inspection detail rows that have already been
 * inspected, and hands them to a controller to run the query. Each filter is a registered property
 * with a static descriptor. Its value is read and written through GetProperty or SetProperty, or
 * the ref-id and ref-entity helpers, instead of a backing field in this class. When the query
 * runs, Fetch resolves GluePatrolInspController from the service container and passes this whole
 * object to GetDtlVMs, which builds the returned EntityList. A filter therefore has to be set
 * before Fetch runs for the controller to see it.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;

namespace CYVIVO.PQC.PatrolInspBills.Glue.ViewModels
{
    /// <summary>
    /// 背胶巡检已检验明细查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("背胶巡检已检验明细查询实体")]
    public class GluePatrolInspDtlVMCriteria : Criteria
    {
        #region 背胶巡检Id
        /// <summary>
        /// 背胶巡检Id[背胶巡检]
        /// </summary>
        [Label("背胶巡检")]
        public static readonly Property<double> GluePatrolInspIdProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.GluePatrolInspId);
        /// <summary>
        /// 背胶巡检Id[背胶巡检]
        /// </summary>
        public double GluePatrolInspId
        {
            // Reads through the static GluePatrolInspIdProperty descriptor; the type is a plain
            // double, so unlike MachineId this filter cannot hold null.
            get { return GetProperty(GluePatrolInspIdProperty); }
            set { SetProperty(GluePatrolInspIdProperty, value); }
        }
        #endregion 

        #region FixtureBillId
        /// <summary>
        /// FixtureBillId[拔脱力检验]
        /// </summary>
        [Label("拔脱力检验")]
        public static readonly Property<double> FixtureBillIdProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.FixtureBillId);
        /// <summary>
        /// FixtureBillId[拔脱力检验]
        /// </summary>
        public double FixtureBillId
        {
            // FixtureBillId follows the same pattern and is also a non-nullable double, so the
            // property itself can never be empty.
            get { return GetProperty(FixtureBillIdProperty); }
            set { SetProperty(FixtureBillIdProperty, value); }
        }
        #endregion 

        #region 合同号
        /// <summary>
        /// 合同号[]
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号[]
        /// </summary>
        public string ContractNo
        {
            // ContractNo is a string, so the type allows null as well as any text.
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        #endregion 

        #region 生产通知单号
        /// <summary>
        /// 生产通知单号[]
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 生产通知单号[]
        /// </summary>
        public string ProductionNoteNo
        {
            // ProductionNoteNo is stored through ProductionNoteNoProperty in the same way as
            // ContractNo.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
        #endregion 

        #region 机台号
        /// <summary>
        /// 机台号下拉框
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<GluePatrolInspDtlVMCriteria>.RegisterRefId(e => e.MachineId, ReferenceType.Normal);
        /// <summary>
        /// 机台号下拉框
        /// </summary>
        public double? MachineId
        {
            // The id is a nullable double, so a criteria with no machine chosen holds null here.
            // The getter and setter go through the ref-id helpers rather than GetProperty because
            // MachineIdProperty was registered with RegisterRefId.
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台号下拉框
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> MachineProperty = P<GluePatrolInspDtlVMCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号下拉框
        /// </summary>
        public CYVIVO.Resources.WipResources.WipResource Machine
        {
            // MachineProperty was registered with MachineIdProperty as its id, so this WipResource
            // entity and MachineId above describe one and the same reference.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }
        #endregion 

        #region 班次
        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> WorkShiftProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.WorkShift);
        /// <summary>
        /// 班次
        /// </summary>
        public WorkShift? WorkShift
        {
            // WorkShift is a nullable enum, so besides the defined shifts it can also be left
            // unset.
            get { return GetProperty(WorkShiftProperty); }
            set { SetProperty(WorkShiftProperty, value); }
        }
        #endregion 

        #region 创建时间
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // CreateDate is a DateRange, so this single property carries a span of creation times
            // rather than one date.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion 

        #region 产品型号
        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.ProductModel);
        /// <summary>
        /// 产品型号
        /// </summary>
        public string ProductModel
        {
            // ProductModel is a plain string filter kept through ProductModelProperty.
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }
        #endregion 

        #region 卷号
        /// <summary>
        /// 卷号[卷号输入框]
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<GluePatrolInspDtlVMCriteria>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// 卷号[卷号输入框]
        /// </summary>
        public string VolumeNoSortie
        {
            // VolumeNoSortie keeps the roll number typed into its input box as a string.
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }
        #endregion 

        /// <summary>
        /// Overrides the base Criteria fetch, so the query logic lives in the controller rather
        /// than in this class.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Passes this instance itself, so GetDtlVMs can read every filter defined above.
            return AppRuntime.Service.Resolve<GluePatrolInspController>().GetDtlVMs(this);
        }
    }
}
