/*
 * ProcessTechType is a root entity stored in RES_PROCESS_TECH_TYPE, with a non-duplicate code, a
 * required name, a scheduling algorithm marker and a display sequence. ProcessTech references it
 * and reads its AlgorithmMarking through a view property, and ProcessTechTypeController sorts by
 * Sequence.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.ProcessTechTypes
{
    /// <summary>
    /// 制程类型：同类制程的资源、排程算法标识与显示顺序
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("制程类型")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class ProcessTechType : DataEntity
    {
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<ProcessTechType>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<ProcessTechType>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 排程时使用的算法
        /// </summary>
        [Label("算法标识")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<ProcessTechType>.Register(e => e.AlgorithmMarking);
        /// <summary>
        /// A non-nullable enum, so a type that never sets it holds 0, which is
        /// AlgorithmMarking.Normal.
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
            get { return GetProperty(AlgorithmMarkingProperty); }
            set { SetProperty(AlgorithmMarkingProperty, value); }
        }

        /// <summary>
        /// The sort key for GetProcessTechType(). It is not unique, so types with equal sequence
        /// come back in no fixed order.
        /// </summary>
        [Label("顺序")]
        public static readonly Property<int> SequenceProperty = P<ProcessTechType>.Register(e => e.Sequence);
        public int Sequence
        {
            get { return GetProperty(SequenceProperty); }
            set { SetProperty(SequenceProperty, value); }
        }
    }

    internal class ProcessTechTypeConfig : EntityConfig<ProcessTechType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_PROCESS_TECH_TYPE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
