/*
 * Holds one production report as a root data entity: posting date, confirmation number, machine
 * and work group, shift, hours, electricity, people count, reported and scrapped quantities, and
 * status. Each value is registered once as a static property object and then read or written
 * through the DataEntity accessors, so the entity's property storage holds the data rather than C#
 * fields. The machine and the work group are each exposed twice: as a nullable double id and as an
 * entity reference registered against that id property, so both views go through one link. An
 * entity configuration class with an empty constructor goes with the entity.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    /// <summary>
    /// 报工基类
    /// </summary>
    [RootEntity, Serializable, Label("报工基类")]
    public class ReportingBase : DataEntity
    {
        #region 属性定义
        /// <summary>
        /// 过账日期   
        /// </summary>
        [Label("过账日期")]
        public static readonly Property<DateTime?> RecordTimeProperty = P<ReportingBase>.Register(e => e.RecordTime);
        /// <summary>
        /// 过账日期   
        /// </summary>
        public DateTime? RecordTime
        {
            // The value lives in the entity's property storage under RecordTimeProperty, so any
            // new member must likewise go through a registered property object.
            get { return GetProperty(RecordTimeProperty); }
            set { SetProperty(RecordTimeProperty, value); }
        }
        /// <summary>
        /// 确认号   
        /// </summary>
        [Label("确认号")]
        public static readonly Property<string> ConfirmationNoProperty = P<ReportingBase>.Register(e => e.ConfirmationNo);
        /// <summary>
        /// 确认号   
        /// </summary>
        public string ConfirmationNo
        {
            // The confirmation number is kept as a plain string, with no format check in this
            // class.
            get { return GetProperty(ConfirmationNoProperty); }
            set { SetProperty(ConfirmationNoProperty, value); }
        }
        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ReportingBase>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Normal);
        /// <summary>
        /// 机台Id
        /// </summary>
        public double? WipResourceId
        {
            // GetRefNullableId returns the stored reference id as double?, matching the double
            // passed to RegisterRefId; null means no machine is linked.
            get { return GetRefNullableId(WipResourceIdProperty); }
            // Writing the id goes through the reference id property, so it and the WipResource
            // entity below describe the same link.
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }
        /// <summary>
        /// 机台   
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ReportingBase>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        /// <summary>
        /// 机台   
        /// </summary>
        public WipResource WipResource
        {
            // Resolves the machine through WipResourceProperty, which was registered against
            // WipResourceIdProperty, so it follows the id stored there.
            get { return GetRefEntity(WipResourceProperty); }
            // Assigning an entity changes the same reference that WipResourceId reads.
            set { SetRefEntity(WipResourceProperty, value); }
        }
        /// <summary>
        /// 班次   
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> WorkShiftProperty = P<ReportingBase>.Register(e => e.WorkShift);
        /// <summary>
        /// 班次   
        /// </summary>
        public WorkShift? WorkShift
        {
            // A nullable shift lets a report carry no shift value.
            get { return GetProperty(WorkShiftProperty); }
            set { SetProperty(WorkShiftProperty, value); }
        }
        /// <summary>
        /// 班组Id
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<ReportingBase>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Normal);
        /// <summary>
        /// 班组Id
        /// </summary>
        public double? WorkGroupId
        {
            // Same id and entity pairing as the machine: this nullable double id backs the
            // WorkGroup reference below.
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// 班组   
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<ReportingBase>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// 班组   
        /// </summary>
        public WorkGroup WorkGroup
        {
            // Reads the work group entity through the reference tied to WorkGroupIdProperty.
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        /// <summary>
        /// 工时(h)   
        /// </summary>
        [Label("工时(h)")]
        public static readonly Property<decimal?> WorkingHoursProperty = P<ReportingBase>.Register(e => e.WorkingHours);
        /// <summary>
        /// 工时(h)   
        /// </summary>
        public decimal? WorkingHours
        {
            // Hours are decimal, so a fractional value such as 7.5 h is stored exactly; null means
            // no figure was entered.
            get { return GetProperty(WorkingHoursProperty); }
            set { SetProperty(WorkingHoursProperty, value); }
        }
        /// <summary>
        /// 台时(h)   
        /// </summary>
        [Label("台时(h)")]
        public static readonly Property<decimal?> MachineHoursProperty = P<ReportingBase>.Register(e => e.MachineHours);
        /// <summary>
        /// 台时(h)   
        /// </summary>
        public decimal? MachineHours
        {
            // Machine hours use the same nullable decimal-hour form as working hours.
            get { return GetProperty(MachineHoursProperty); }
            set { SetProperty(MachineHoursProperty, value); }
        }
        /// <summary>
        /// 用电度(度)   
        /// </summary>
        [Label("用电度(度)")]
        public static readonly Property<decimal?> ElectricityProperty = P<ReportingBase>.Register(e => e.Electricity);
        /// <summary>
        /// 用电度(度)   
        /// </summary>
        public decimal? Electricity
        {
            // Electricity use is a nullable decimal in the unit named in its label.
            get { return GetProperty(ElectricityProperty); }
            set { SetProperty(ElectricityProperty, value); }
        }
        /// <summary>
        /// 休息时间(h)   
        /// </summary>
        [Label("休息时间(h)")]
        public static readonly Property<decimal?> BreakTimeProperty = P<ReportingBase>.Register(e => e.BreakTime);
        /// <summary>
        /// 休息时间(h)   
        /// </summary>
        public decimal? BreakTime
        {
            // Break time is also kept in hours, in the same form as the other hour fields.
            get { return GetProperty(BreakTimeProperty); }
            set { SetProperty(BreakTimeProperty, value); }
        }
        /// <summary>
        /// 人数   
        /// </summary>
        [Label("人数")]
        public static readonly Property<int> PersonQtyProperty = P<ReportingBase>.Register(e => e.PersonQty);
        /// <summary>
        /// 人数   
        /// </summary>
        public int PersonQty
        {
            // PersonQty is a non-nullable int, so unlike the hour fields it has no null state.
            get { return GetProperty(PersonQtyProperty); }
            set { SetProperty(PersonQtyProperty, value); }
        }
        /// <summary>
        /// 报工数量   
        /// </summary>
        [Label("报工数量")]
        public static readonly Property<decimal> ReportingQtyProperty = P<ReportingBase>.Register(e => e.ReportingQty);
        /// <summary>
        /// 报工数量   
        /// </summary>
        public decimal ReportingQty
        {
            // The reported quantity is non-nullable, while ScrappedQty below can be null, so a
            // report may have no scrap figure at all.
            get { return GetProperty(ReportingQtyProperty); }
            set { SetProperty(ReportingQtyProperty, value); }
        }
        /// <summary>
        /// 报废数量   
        /// </summary>
        [Label("报废数量")]
        public static readonly Property<decimal?> ScrappedQtyProperty = P<ReportingBase>.Register(e => e.ScrappedQty);
        /// <summary>
        /// 报废数量   
        /// </summary>
        public decimal? ScrappedQty
        {
            get { return GetProperty(ScrappedQtyProperty); }
            set { SetProperty(ScrappedQtyProperty, value); }
        }
        /// <summary>
        /// 状态   
        /// </summary>
        [Label("状态")]
        public static readonly Property<ReportingStatus?> ReportingStatusProperty = P<ReportingBase>.Register(e => e.ReportingStatus);
        /// <summary>
        /// 状态   
        /// </summary>
        public ReportingStatus? ReportingStatus
        {
            // Status is a nullable ReportingStatus, so a report can exist without a status.
            get { return GetProperty(ReportingStatusProperty); }
            set { SetProperty(ReportingStatusProperty, value); }
        }

        #endregion

    }
    #region EntityConfig
    /// <summary>
    /// The constructor is empty, so this configuration adds no settings of its own for
    /// ReportingBase.
    /// </summary>
    internal class ReportingBaseConfig : EntityConfig<ReportingBase>
    {
        public ReportingBaseConfig()
        {
        }
    }
    #endregion
}
