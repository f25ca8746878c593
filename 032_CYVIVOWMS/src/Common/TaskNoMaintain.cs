/*
 * Declares the task-number maintenance root entity, queryable by criteria and displayed by its
 * Code. Each value is a static managed Property, read and written through GetProperty/SetProperty.
 * Code and Name are required and must not duplicate another record, while Desc is optional.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Common
{
    /// <summary>
    ///任务号维护
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember("Code")]
    [Label("任务号维护")]
    public partial class TaskNoMaintain : DataEntity, IStateEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<TaskNoMaintain>.Register(e => ((TaskNoMaintain)e).Code);
        /// <summary>
        /// Code is the member named by DisplayMember on the class; its Required and NotDuplicate
        /// rules are declared on CodeProperty.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<TaskNoMaintain>.Register(e => ((TaskNoMaintain)e).Name);
        /// <summary>
        /// Name goes through NameProperty, which carries the same Required and NotDuplicate rules
        /// as Code.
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
        public static readonly Property<string> DescProperty = P<TaskNoMaintain>.Register(e => ((TaskNoMaintain)e).Desc);
        public string Desc
        {
            get { return GetProperty(DescProperty); }
            set { SetProperty(DescProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<TaskNoMaintain>.Register(e => ((TaskNoMaintain)e).State);
    }
}
