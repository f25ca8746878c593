/*
 * Defines the shared detail-row entity for inspection standards. It adds two references to the
 * inspection item base: a sampling step and a process. Each reference is stored as a nullable
 * Double id property, paired with a reference property registered against that id, so the id and
 * the entity describe one link. Read-only view properties expose the linked step's description and
 * the process's name. The constructor stamps the effective start time when an instance is created.
 */
using System;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.Processes;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.Warehouses;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// InspectionStandardDetail 质量标准-质检标准表体基类
    /// </summary>
    [RootEntity]
    [Serializable]
    public class InspectionStandardDetailBase : InspectionItemBase
    {
        /// <summary>
        /// 抽样过程
        /// </summary>
        [LabelAttribute("抽样过程")]
        [Required]
        public static readonly IRefIdProperty SamplingStepIdProperty = P<InspectionStandardDetailBase>.RegisterRefId(e => e.SamplingStepId, ReferenceType.Normal);
        /// <summary>
        /// 抽样过程Id
        /// </summary>
        public Double? SamplingStepId
        {
            get
            {
                // The id is read as a nullable Double, so a row with no sampling step linked
                // yields null here.
                return GetRefNullableId(SamplingStepIdProperty);
            }
            set
            {
                // Writes through SamplingStepIdProperty, the same property that
                // SamplingStepProperty is registered against, so the id and the entity reference
                // stay tied to one stored value.
                SetRefNullableId(SamplingStepIdProperty, value);
            }
        }

        /// <summary>
        /// 抽样过程引用
        /// </summary>
        public static readonly RefEntityProperty<SamplingStep> SamplingStepProperty = P<InspectionStandardDetailBase>.RegisterRef(e => e.SamplingStep, SamplingStepIdProperty);
        /// <summary>
        /// 抽样过程
        /// </summary>
        public SamplingStep SamplingStep
        {
            // Reads via SamplingStepProperty, which is registered on SamplingStepIdProperty, so
            // this entity and SamplingStepId express the same link.
            get { return GetRefEntity(SamplingStepProperty); }
            set
            {
                SetRefEntity(SamplingStepProperty, value);
            }
        }

        /// <summary>
        /// 抽样描述
        /// </summary>
        [LabelAttribute("抽样描述")]
        public static readonly Property<string> SamplingStepDescriptionProperty = P<InspectionStandardDetailBase>.RegisterView(e => e.SamplingStepDescription, p => p.SamplingStep.Description);

        /// <summary>
        /// 抽样描述
        /// </summary>
        public string SamplingStepDescription
        {
            // Registered as a view of SamplingStep.Description, so it has no setter; to change the
            // value, link a different sampling step.
            get { return GetProperty(SamplingStepDescriptionProperty); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [LabelAttribute("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<InspectionStandardDetailBase>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// 工序Id
        /// </summary>
        public Double? ProcessId
        {
            get
            {
                // Unlike the sampling step id, the process id carries no Required attribute, so
                // null is an accepted state here.
                return GetRefNullableId(ProcessIdProperty);
            }
            set
            {
                SetRefNullableId(ProcessIdProperty, value);
            }
        }

        /// <summary>
        /// 工序引用
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<InspectionStandardDetailBase>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            // Resolved through ProcessProperty, which is registered against ProcessIdProperty, so
            // it always reflects the same link as ProcessId.
            get { return GetRefEntity(ProcessProperty); }
            set
            {
                SetRefEntity(ProcessProperty, value);
            }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [LabelAttribute("工序")]
        public static readonly Property<string> ProcessNameProperty = P<InspectionStandardDetailBase>.RegisterView(e => e.ProcessName, p => p.Process.Name);
        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessName
        {
            // A view of Process.Name with no setter; it changes only when the process link
            // changes.
            get { return GetProperty(ProcessNameProperty); }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        protected InspectionStandardDetailBase()
        {
            // DateTime.Now is local clock time, so each new detail row becomes effective from the
            // moment it is constructed; subclasses with empty constructors inherit this default.
            EffectiveStartTime = DateTime.Now;
        }
    }
}
