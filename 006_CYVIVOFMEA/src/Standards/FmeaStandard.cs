/*
 * Defines a named FMEA risk-assessment standard as a root data entity: a required, non-duplicate
 * Name, an FMEA type, and twelve child rating tables. The tables come in three groups of four
 * (design, process and measurement system), and each group holds severity, occurrence, detection
 * and action-priority standards. Scalar values go through the registered Property objects via
 * GetProperty and SetProperty, while each list is reached only through a read-only getter built on
 * GetLazyList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.FMEA.Standards.SeverityStandards;
using CYVIVO.FMEA.Standards.OccurStandards;

using CYVIVO.FMEA.Standards.DetectionStandards;
using CYVIVO.FMEA.Standards.ApStandards;



namespace CYVIVO.FMEA.Standards
{
    /// <summary>
    /// FMEA风险评估标准
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("FMEA风险评估标准")]
    [DisplayMember("Name")]
    [Serializable]
    public class FmeaStandard : DataEntity
    {
        /// <summary>
        /// 评估标准名称
        /// </summary>
        [Label("评估标准名称")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> NameProperty = P<FmeaStandard>.Register(e => e.Name);

        /// <summary>
        /// 评估标准名称
        /// </summary>
        public string Name
        {
            // The value lives in the entity's property store under NameProperty rather than in a
            // backing field, and the Required and NotDuplicate attributes sit on that registered
            // property.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<FmeaStandard>.Register(e => e.FmeaType);
        
        
        /// <summary>
        /// FMEA类别
        /// </summary>
        public FmeaType FmeaType
        {
            // Stored under FmeaTypeProperty the same way as Name, but unlike Name it carries no
            // Required or NotDuplicate attribute.
            get { return GetProperty(FmeaTypeProperty); }
            set { SetProperty(FmeaTypeProperty, value); }
        }
        //产品的严重性
        public static readonly ListProperty<EntityList<DesignSeverityStandard>> DesignSeverityListProperty = P<FmeaStandard>.RegisterList(e => e.DesignSeverityList);
        /// <summary>
        /// Design (product) group: its four lists are registered with RegisterList and, like all
        /// twelve lists here, expose no setter, so callers edit the returned list instead of
        /// replacing it.
        /// </summary>
        public EntityList<DesignSeverityStandard> DesignSeverityList
        {
            // GetLazyList returns the list registered for DesignSeverityListProperty, and every
            // list below repeats this call with its own property.
            get { return GetLazyList(DesignSeverityListProperty); }
        }

        //产品的频率
        public static readonly ListProperty<EntityList<DesignOccurrenceStandard>> DesignOccurListProperty = P<FmeaStandard>.RegisterList(e => e.DesignOccurList);
        public EntityList<DesignOccurrenceStandard> DesignOccurList
        {
            // Occurrence ratings for design, the second of the group's four tables.
            get { return GetLazyList(DesignOccurListProperty); }
        }

        //产品的探测度
        public static readonly ListProperty<EntityList<DesignDetectionStandard>> DesignDetectionListProperty = P<FmeaStandard>.RegisterList(e => e.DesignDetectionList);
        public EntityList<DesignDetectionStandard> DesignDetectionList
        {
            get { return GetLazyList(DesignDetectionListProperty); }
        }

        //产品的行动优先级
        public static readonly ListProperty<EntityList<DesignActionPriorityStandard>> DesignApListProperty = P<FmeaStandard>.RegisterList(e => e.DesignApList);
        public EntityList<DesignActionPriorityStandard> DesignApList
        {
            get { return GetLazyList(DesignApListProperty); }
        }

        //过程的严重性
        public static readonly ListProperty<EntityList<ProcessSeverityStandard>> ProcessSeverityListProperty = P<FmeaStandard>.RegisterList(e => e.ProcessSeverityList);
        /// <summary>
        /// Process group, which mirrors the design group one-for-one with process-specific standard
        /// types.
        /// </summary>
        public EntityList<ProcessSeverityStandard> ProcessSeverityList
        {
            get { return GetLazyList(ProcessSeverityListProperty); }
        }

        //过程的频率
        public static readonly ListProperty<EntityList<ProcessOccurrenceStandard>> ProcessOccurListProperty = P<FmeaStandard>.RegisterList(e => e.ProcessOccurList);
        public EntityList<ProcessOccurrenceStandard> ProcessOccurList
        {
            get { return GetLazyList(ProcessOccurListProperty); }
        }

        //过程的探测度
        public static readonly ListProperty<EntityList<ProcessDetectionStandard>> ProcessDetectionListProperty = P<FmeaStandard>.RegisterList(e => e.ProcessDetectionList);
        public EntityList<ProcessDetectionStandard> ProcessDetectionList
        {
            get { return GetLazyList(ProcessDetectionListProperty); }
        }

        //过程的行动优先级
        public static readonly ListProperty<EntityList<ProcessActionPriorityStandard>> ProcessApListProperty = P<FmeaStandard>.RegisterList(e => e.ProcessApList);
        public EntityList<ProcessActionPriorityStandard> ProcessApList
        {
            get { return GetLazyList(ProcessApListProperty); }
        }

        //测量系统的严重性
        public static readonly ListProperty<EntityList<MsrSeverityStandard>> MsrSeverityListProperty = P<FmeaStandard>.RegisterList(e => e.MsrSeverityList);
        /// <summary>
        /// Measurement-system group, the third set of four, using the Msr standard types.
        /// </summary>
        public EntityList<MsrSeverityStandard> MsrSeverityList
        {
            get { return GetLazyList(MsrSeverityListProperty); }
        }

        //测量系统的频率
        public static readonly ListProperty<EntityList<MsrOccurrenceStandard>> MsrOccurListProperty = P<FmeaStandard>.RegisterList(e => e.MsrOccurList);
        public EntityList<MsrOccurrenceStandard> MsrOccurList
        {
            get { return GetLazyList(MsrOccurListProperty); }
        }

        //测量系统的探测度
        public static readonly ListProperty<EntityList<MsrDetectionStandard>> MsrDetectionListProperty = P<FmeaStandard>.RegisterList(e => e.MsrDetectionList);
        public EntityList<MsrDetectionStandard> MsrDetectionList
        {
            get { return GetLazyList(MsrDetectionListProperty); }
        }

        //测量系统的行动优先级
        public static readonly ListProperty<EntityList<MsrActionPriorityStandard>> MsrApListProperty = P<FmeaStandard>.RegisterList(e => e.MsrApList);
        /// <summary>
        /// Last of the twelve lists; each has its own ListProperty, so adding a rating table means
        /// registering a new ListProperty and a getter of this same shape.
        /// </summary>
        public EntityList<MsrActionPriorityStandard> MsrApList
        {
            get { return GetLazyList(MsrApListProperty); }
        }
    }
}
