/*
 * Holds the filter values for a device instruction report and, when the query runs, passes itself
 * to InstructDeviceReportController to load the result list. Each filter is a registered managed
 * property reached through a get/set wrapper, so values live in the property framework rather than
 * in fields. The constructor presets the creation-date range and the status filter, so a new
 * criteria object already narrows the results before anyone edits it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.EquipTypes;
namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// 设备指令查询
    /// </summary>
    [System.Serializable]
    [QueryEntity]
    [Label("设备指令查询")]
    public class InstructDeviceReportCriteria : Criteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InstructDeviceReportCriteria()
        {
            // The default date range uses day granularity with the custom range type; no start or
            // end bound is assigned here.
            this.CreateDate = new DateRange()
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.LastCustomize
            };
            // The status filter defaults to NotFinish, so a fresh query asks for unfinished
            // instructions unless the caller changes it.
            this.InstructStatus = InstructStatus.NotFinish;
        }
        /// <summary>
        /// Required and NotDuplicate are only declared as attributes here; nothing in this class
        /// checks them itself.
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("设备编码")]
        public static readonly Property<string> CodeProperty = P<InstructDeviceReportCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        [Label("设备名称")]
        public static readonly Property<string> NameProperty = P<InstructDeviceReportCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Label("设备型号")]
        public static readonly Property<string> EquipModelProperty = P<InstructDeviceReportCriteria>.Register(e => e.EquipModel);
        public string EquipModel
        {
            get { return GetProperty(EquipModelProperty); }
            set { this.SetProperty(EquipModelProperty, value); }
        }
        [Label("设备类型")]
        public static readonly IRefIdProperty EquipTypeIdProperty = P<InstructDeviceReportCriteria>.RegisterRefId<double>(e => e.EquipTypeId);
        public double? EquipTypeId
        {
            get { return GetRefNullableId<double>(EquipTypeIdProperty); }
            set { SetRefNullableId(EquipTypeIdProperty, value); }
        }

        /// <summary>
        /// This reference property is bound to EquipTypeIdProperty, so EquipType and EquipTypeId
        /// are two views of one reference: the entity is found through that id, and setting it goes
        /// through the same id property.
        /// </summary>
        public static readonly RefEntityProperty<EquipType> EquipTypeProperty = P<InstructDeviceReportCriteria>.RegisterRef(e => e.EquipType, EquipTypeIdProperty);

        public EquipType EquipType
        {
            get { return GetRefEntity(EquipTypeProperty); }
            set { SetRefEntity(EquipTypeProperty, value); }
        }


        [Label("垛号")]
        public static readonly Property<string> PileCodeProperty = P<InstructDeviceReportCriteria>.Register(e => e.PileCode);
        public string PileCode
        {
            get { return GetProperty(PileCodeProperty); }
            set { this.SetProperty(PileCodeProperty, value); }
        }

        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<InstructDeviceReportCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        [Label("仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<InstructDeviceReportCriteria>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { this.SetProperty(WarehouseCodeProperty, value); }
        }


        [Label("指令状态")]
        public static readonly Property<InstructStatus> InstructStatusProperty = P<InstructDeviceReportCriteria>.Register(e => e.InstructStatus);
        public InstructStatus InstructStatus
        {
            get { return GetProperty(InstructStatusProperty); }
            set { this.SetProperty(InstructStatusProperty, value); }
        }

        [Label("指令创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InstructDeviceReportCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }


        /// <summary>
        /// 加载报表数据
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the runtime service container on every fetch and
            // receives this whole criteria object, so it reads all the filter values above; its
            // EntityList is returned unchanged as the report data.
            return AppRuntime.Service.Resolve<InstructDeviceReportController>().GetInstructDeviceReport(this);
        }
    }
}
