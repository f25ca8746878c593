/*
 * Defines the root record of adhesive-back work hours and its table mapping. The record carries a
 * date, a shift, a machine, a process, a submission state, a string of report ids, and a child
 * list of AdhesiveWorkHourDetail rows. Each value lives in a framework-managed property registered
 * through P<AdhesiveWorkHour>, and each CLR property only reads or writes that registration.
 * AdhesiveWorkHourConfig maps the record to the ADH_WOR_HOU table but leaves the four total fields
 * without columns, so those totals are neither loaded from nor saved to that table.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// Root entity: AdhesiveWorkHourDetail rows refer back to it through a composition reference
    /// and are reached through DetailList.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("背胶工时")]
    public class AdhesiveWorkHour : DataEntity
    {
        [Label("日期")]
        public static readonly Property<DateTime> DateProperty = P<AdhesiveWorkHour>.Register(e => e.Date);
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date
        {
            get { return GetProperty(DateProperty); }
            set { this.SetProperty(DateProperty, value); }
        }
        [Label("班次")]
        public static readonly Property<WorkShift> WorkShiftProperty = P<AdhesiveWorkHour>.Register(e => e.WorkShift);
        /// <summary>
        /// 班次
        /// </summary>
        public CYVIVO.ZENNOTIA.BaseData.Enums.WorkShift WorkShift
        {
            get { return GetProperty(WorkShiftProperty); }
            set { this.SetProperty(WorkShiftProperty, value); }
        }
        /// <summary>
        /// The machine is stored as an id with an association reference, and MachineProperty
        /// resolves that same id to a WipResource, so setting either member changes the other.
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<AdhesiveWorkHour>.RegisterRefId(e => e.MachineId, ReferenceType.Association);
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<AdhesiveWorkHour>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号 Id
        /// </summary>
        public Double MachineId
        {
            // GetRefId returns an untyped id that is cast to Double, so a missing id cannot be
            // represented here, unlike the nullable work group id on the detail rows.
            get { return (Double)GetRefId(MachineIdProperty); }
            set { SetRefId(MachineIdProperty, value); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<AdhesiveWorkHour>.RegisterRefId(e => e.ProcessId, ReferenceType.Association);
        /// <summary>
        /// Resolves ProcessId to a Process entity in the same way MachineProperty resolves the
        /// machine id.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<AdhesiveWorkHour>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序 Id
        /// </summary>
        public Double ProcessId
        {
            get { return (Double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        [Label("提交状态")]
        public static readonly Property<AdhesiveWorkHourState> StateProperty = P<AdhesiveWorkHour>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public AdhesiveWorkHourState State
        {
            get { return GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// All report ids are held in a single string, and the config caps that column at 4000
        /// characters, so their combined text length bounds how many can be stored.
        /// </summary>
        [Label("报工Id集合")]
        public static readonly Property<String> ReoprtIdsProperty = P<AdhesiveWorkHour>.Register(e => e.ReoprtIds);
        [Label("工时明细")]
        public static readonly ListProperty<EntityList<AdhesiveWorkHourDetail>> DetailListProperty = P<AdhesiveWorkHour>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 报工Id集合
        /// </summary>
        public string ReoprtIds
        {
            get { return GetProperty(ReoprtIdsProperty); }
            set { SetProperty(ReoprtIdsProperty, value); }
        }

        /// <summary>
        /// 工时明细
        /// </summary>
        public EntityList<AdhesiveWorkHourDetail> DetailList
        {
            // There is no setter, so callers change the contents of the list returned by
            // GetLazyList rather than replacing it.
            get { return GetLazyList(DetailListProperty); }
        }

        /// <summary>
        /// This total and the three below have no column (see the config), so any value they hold
        /// comes from code that assigns it after loading.
        /// </summary>
        [Label("上胶总量")]
        public static readonly Property<decimal> GluingQtyProperty = P<AdhesiveWorkHour>.Register(e => e.GluingQty);
        /// <summary>
        /// 上胶总量
        /// </summary>
        public decimal GluingQty
        {
            get { return GetProperty(GluingQtyProperty); }
            set { this.SetProperty(GluingQtyProperty, value); }
        }

        [Label("成品总量")]
        public static readonly Property<decimal> FinishProQtyProperty = P<AdhesiveWorkHour>.Register(e => e.FinishProQty);
        /// <summary>
        /// 成品总量
        /// </summary>
        public decimal FinishProQty
        {
            get { return GetProperty(FinishProQtyProperty); }
            set { this.SetProperty(FinishProQtyProperty, value); }
        }

        [Label("总计台时")]
        public static readonly Property<decimal> TotalHourProperty = P<AdhesiveWorkHour>.Register(e => e.TotalHour);
        /// <summary>
        /// 总计台时
        /// </summary>
        public decimal TotalHour
        {
            get { return GetProperty(TotalHourProperty); }
            set { this.SetProperty(TotalHourProperty, value); }
        }

        [Label("剩余台时")]
        public static readonly Property<decimal> ResidueHourProperty = P<AdhesiveWorkHour>.Register(e => e.ResidueHour);
        /// <summary>
        /// 剩余台时
        /// </summary>
        public decimal ResidueHour
        {
            get { return GetProperty(ResidueHourProperty); }
            set { this.SetProperty(ResidueHourProperty, value); }
        }
    }

    internal class AdhesiveWorkHourConfig : EntityConfig<AdhesiveWorkHour>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties gives every registered property a column first, and the calls below
            // then adjust that mapping one property at a time.
            Meta.MapTable("ADH_WOR_HOU").MapAllProperties();
            // Matches the 4000-character cap on the report id string.
            Meta.Property(AdhesiveWorkHour.ReoprtIdsProperty).ColumnMeta.HasLength(4000);
            // Removes the four totals from the table mapping, so ADH_WOR_HOU holds no columns for
            // them.
            Meta.Property(AdhesiveWorkHour.GluingQtyProperty).DontMapColumn();
            Meta.Property(AdhesiveWorkHour.FinishProQtyProperty).DontMapColumn();
            Meta.Property(AdhesiveWorkHour.TotalHourProperty).DontMapColumn();
            Meta.Property(AdhesiveWorkHour.ResidueHourProperty).DontMapColumn();
            //功能启用支持列扩展
            Meta.EnablePhantoms();
        }
    }
}
