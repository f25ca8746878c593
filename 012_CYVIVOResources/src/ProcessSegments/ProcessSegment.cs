/*
 * ProcessSegment is a root entity with a non-duplicate code, a required name and an optional split
 * flag, persisted to RES_PROCESS_SEGMENT. ProcessTech points to it through a nullable reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.ProcessSegments
{
    /// <summary>
    /// 工段
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("工段")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class ProcessSegment : DataEntity
    {
        /// <summary>
        /// Code carries NotDuplicate and Name does not, so a name lookup may meet several segments
        /// with the same name.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<ProcessSegment>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<ProcessSegment>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 是否拆分：物料清单按工段拆分时使用
        /// </summary>
        [Label("是否拆分")]
        public static readonly Property<bool?> IsSplitProperty = P<ProcessSegment>.Register(e => e.IsSplit);
        /// <summary>
        /// Nullable, so unset, true and false are three distinct states for callers to handle.
        /// </summary>
        public bool? IsSplit
        {
            get { return GetProperty(IsSplitProperty); }
            set { SetProperty(IsSplitProperty, value); }
        }
    }

    internal class ProcessSegmentConfig : EntityConfig<ProcessSegment>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_PROCESS_SEGMENT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
