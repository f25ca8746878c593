/*
 * Declares the managed properties of the project-maintenance entity. Each value is registered as a
 * static Property and read or written through GetProperty/SetProperty rather than a backing field.
 * Code and Name carry Required and NotDuplicate rules, Desc is optional, and State holds the
 * entity's state.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Common

{
    /// <summary>
    ///项目维护
    /// </summary>
    public partial class ProjectMaintain:DataEntity,IStateEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ProjectMaintain>.Register(e => ((ProjectMaintain)e).Code);
        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ProjectMaintain>.Register(e => ((ProjectMaintain)e).Name);
        /// <summary>
        /// Name is kept in the entity's managed property store under NameProperty, so the Required
        /// and NotDuplicate rules declared on that field apply to values set here.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescProperty = P<ProjectMaintain>.Register(e => ((ProjectMaintain)e).Desc);
        public string Desc
        {
            get { return GetProperty(DescProperty); }
            set { SetProperty(DescProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ProjectMaintain>.Register(e => ((ProjectMaintain)e).State);
    }
}
