/*
 * ProcessTech is a root entity stored in RES_PROCESS_TECH that names a process step and ties it to
 * a required ProcessTechType and an optional ProcessSegment, along with scheduling flags and time
 * figures. Its AlgorithmMarking has no setter and is defined by the path
 * ProcessTechType.AlgorithmMarking, so the referenced type decides the algorithm. ProcessTechInfo
 * is a plain copy of a subset of these fields for scheduling.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.Resources.ProcessTechs
{
    /// <summary>
    /// 制程工艺
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("制程工艺")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class ProcessTech : DataEntity
    {
        /// <summary>
        /// Code is marked NotDuplicate and Name is not, so the code is the field that identifies a
        /// tech.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<ProcessTech>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<ProcessTech>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 制程类型
        /// </summary>
        [Label("制程类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<ProcessTech>.RegisterRefId(e => e.ProcessTechTypeId, ReferenceType.Normal);
        /// <summary>
        /// The getter casts GetRefId to double, so this id is treated as always present.
        /// ProcessSegmentId below is nullable and uses the nullable accessors instead.
        /// </summary>
        public double ProcessTechTypeId
        {
            get { return (double)GetRefId(ProcessTechTypeIdProperty); }
            set { SetRefId(ProcessTechTypeIdProperty, value); }
        }
        /// <summary>
        /// Both reference properties are registered against their id property, so ProcessTechType
        /// and ProcessTechTypeId describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<ProcessTech>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        public ProcessTechType ProcessTechType
        {
            get { return GetRefEntity(ProcessTechTypeProperty); }
            set { SetRefEntity(ProcessTechTypeProperty, value); }
        }

        /// <summary>
        /// 算法标识（取自制程类型）
        /// </summary>
        [Label("算法标识")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<ProcessTech>.RegisterView(e => e.AlgorithmMarking, p => p.ProcessTechType.AlgorithmMarking);
        /// <summary>
        /// Read-only: there is no setter, and the value follows ProcessTechType.AlgorithmMarking
        /// through the view path. To change it, point to another type or change the referenced
        /// type's marker.
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
            get { return GetProperty(AlgorithmMarkingProperty); }
        }

        /// <summary>
        /// 工段
        /// </summary>
        [Label("工段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<ProcessTech>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);
        /// <summary>
        /// Null means the tech belongs to no segment.
        /// </summary>
        public double? ProcessSegmentId
        {
            get { return GetRefNullableId(ProcessSegmentIdProperty); }
            set { SetRefNullableId(ProcessSegmentIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<ProcessTech>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment
        {
            get { return GetRefEntity(ProcessSegmentProperty); }
            set { SetRefEntity(ProcessSegmentProperty, value); }
        }

        /// <summary>
        /// 是否参与排程
        /// </summary>
        [Label("是否排程")]
        public static readonly Property<bool> IsSchedulingProperty = P<ProcessTech>.Register(e => e.IsScheduling);
        /// <summary>
        /// A plain bool, so it reads false until it is set.
        /// </summary>
        public bool IsScheduling
        {
            get { return GetProperty(IsSchedulingProperty); }
            set { SetProperty(IsSchedulingProperty, value); }
        }

        /// <summary>
        /// 是否瓶颈制程
        /// </summary>
        [Label("是否瓶颈")]
        public static readonly Property<bool> IsBottleneckProperty = P<ProcessTech>.Register(e => e.IsBottleneck);
        public bool IsBottleneck
        {
            get { return GetProperty(IsBottleneckProperty); }
            set { SetProperty(IsBottleneckProperty, value); }
        }

        /// <summary>
        /// 工艺定额（标准工时）
        /// </summary>
        [Label("工艺定额")]
        public static readonly Property<decimal?> SAMProperty = P<ProcessTech>.Register(e => e.SAM);
        /// <summary>
        /// SAM is nullable while WorkingHours is not, so an unset standard time shows as null but
        /// unset working hours read as 0.
        /// </summary>
        public decimal? SAM
        {
            get { return GetProperty(SAMProperty); }
            set { SetProperty(SAMProperty, value); }
        }

        /// <summary>
        /// 工时
        /// </summary>
        [Label("工时")]
        public static readonly Property<decimal> WorkingHoursProperty = P<ProcessTech>.Register(e => e.WorkingHours);
        public decimal WorkingHours
        {
            get { return GetProperty(WorkingHoursProperty); }
            set { SetProperty(WorkingHoursProperty, value); }
        }

        /// <summary>
        /// 外协天数
        /// </summary>
        [Label("外协天数")]
        public static readonly Property<decimal?> OutAssistDayProperty = P<ProcessTech>.Register(e => e.OutAssistDay);
        /// <summary>
        /// Nullable count of outsourcing days, where null means no value was entered.
        /// </summary>
        public decimal? OutAssistDay
        {
            get { return GetProperty(OutAssistDayProperty); }
            set { SetProperty(OutAssistDayProperty, value); }
        }

        /// <summary>
        /// 转款时间(秒)
        /// </summary>
        [Label("转款时间(秒)")]
        public static readonly Property<decimal> TransferTimeProperty = P<ProcessTech>.Register(e => e.TransferTime);
        /// <summary>
        /// Measured in seconds, as its label says, unlike OutAssistDay, which counts days.
        /// </summary>
        public decimal TransferTime
        {
            get { return GetProperty(TransferTimeProperty); }
            set { SetProperty(TransferTimeProperty, value); }
        }
    }

    internal class ProcessTechConfig : EntityConfig<ProcessTech>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_PROCESS_TECH").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 排程用的制程信息（不跟踪变更的轻量副本）
    /// </summary>
    [Serializable]
    public class ProcessTechInfo
    {
        /// <summary>
        /// ProcessTechId is named for the tech's Id. The copy has no WorkingHours, TransferTime,
        /// ProcessSegmentId or AlgorithmMarking, so those values cannot be read from it.
        /// </summary>
        public double ProcessTechId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Non-nullable like ProcessTech.ProcessTechTypeId, while SAM and OutAssistDay stay
        /// nullable to match their source properties.
        /// </summary>
        public double ProcessTechTypeId { get; set; }
        public bool IsScheduling { get; set; }
        public bool IsBottleneck { get; set; }
        public decimal? SAM { get; set; }
        public decimal? OutAssistDay { get; set; }
    }
}
