/*
 * Query criteria for energy records. Filter values for notice number, energy type, start-time
 * range, work order, machine and item are stored as registered managed properties. Fetch passes
 * the whole criteria object to the resolved EnergyRecordController, and the list that
 * GetEnergyRecords returns is the query result. The constructor presets the start-time range, so a
 * new criteria object holds a current-month date range until a caller changes it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

namespace CYVIVO.MES.EnergyRecords
{
    [Serializable]
    [QueryEntity]
    public class EnergyRecordCriteria : Criteria
    {
        public EnergyRecordCriteria()
        {
            // BeginTime is never null after construction; it starts as this month, using only the
            // date part, so callers can adjust it rather than create one.
            BeginTime = new DateRange();
            BeginTime.DateTimePart = DateTimePart.Date;
            BeginTime.DateRangeType = DateRangeType.ThisMonth;
        }

        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<EnergyRecordCriteria>.Register(e => e.ProductionNoteNo);

        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        [Label("能源类型")]
        public static readonly Property<EnergyType?> EnergyTypeProperty = P<EnergyRecordCriteria>.Register(e => e.EnergyType);

        public EnergyType? EnergyType
        {
            get { return GetProperty(EnergyTypeProperty); }
            set { SetProperty(EnergyTypeProperty, value); }
        }

        [Label("开始时间")]
        public static readonly Property<DateRange> BeginTimeProperty = P<EnergyRecordCriteria>.Register(e => e.BeginTime);

        public DateRange BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }
        /// <summary>
        /// The static field is named OrderNoProperty, yet it backs the WorkOrderNo property, so
        /// code that looks up the field by name must use this name.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> OrderNoProperty = P<EnergyRecordCriteria>.Register(e => e.WorkOrderNo);

        public string WorkOrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }

        }

        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<EnergyRecordCriteria>.RegisterRefId(e => e.MachineId);

        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<EnergyRecordCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);

        public double? MachineId
        {
            // Machine uses the nullable ref-id accessors, so an unset machine reads back as null.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<EnergyRecordCriteria>.RegisterRefId(e => e.ItemId);

        public static readonly RefEntityProperty<Item> ItemProperty = P<EnergyRecordCriteria>.RegisterRef(e=>e.Item, ItemIdProperty);

        public double? ItemId
        {
            // Item uses GetRefId and SetRefId, not the nullable variants that MachineId uses, and
            // casts the result to double? for the public type.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // The controller is resolved from the application service container on every fetch,
            // and nothing is cached on the criteria object.
            var controller = AppRuntime.Service.Resolve<EnergyRecordController>();
            return controller.GetEnergyRecords(this);
        }
    }
}
