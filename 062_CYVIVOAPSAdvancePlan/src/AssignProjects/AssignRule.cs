/*
 * Describes one assign rule under an AssignProjectItem: an ExecuteOrder and an AssignMethod. The
 * parent link is held as AssignProjectItemId and as the AssignProjectItem entity registered on
 * that id. All values go through static registered descriptors rather than fields, and
 * AssignRuleConfig maps the entity to table APS_ASSIGN_ASSIGN_RULE.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// Rows of this type make up AssignProjectItem.AssignRuleList; this class carries the link back
    /// to that item.
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntity]
    [Label("分配规则")]
    public class AssignRule : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 执行顺序属性
        /// </summary>
        [Label("执行顺序")]
        public static readonly Property<int> ExecuteOrderProperty =
            P<AssignRule>.Register(e => e.ExecuteOrder);

        /// <summary>
        /// 执行顺序
        /// </summary>
        public int ExecuteOrder
        {
            // ExecuteOrder is kept per rule, separate from the ExecuteOrder of the parent item.
            get { return this.GetProperty(ExecuteOrderProperty); }
            set { this.SetProperty(ExecuteOrderProperty, value); }
        }

        /// <summary>
        /// 分配方法属性
        /// </summary>
        [Label("分配方法")]
        public static readonly Property<AssignMethod> AssignMethodProperty =
            P<AssignRule>.Register(e => e.AssignMethod);

        /// <summary>
        /// 分配方法
        /// </summary>
        public AssignMethod AssignMethod
        {
            get { return GetProperty(AssignMethodProperty); }
            set { SetProperty(AssignMethodProperty, value); }
        }

        /// <summary>
        /// 分配方案明细引用属性
        /// </summary>
        public static readonly IRefIdProperty AssignProjectItemIdProperty =
            P<AssignRule>.RegisterRefId(e => e.AssignProjectItemId, ReferenceType.Parent);

        /// <summary>
        /// 分配方案明细引用
        /// </summary>
        public double AssignProjectItemId
        {
            // Cast to double like AssignProjectItem.AssignProjectId; the id is registered with
            // ReferenceType.Parent, so AssignProjectItem is the parent side.
            get { return (double)(this.GetRefId(AssignProjectItemIdProperty)); }
            set { SetRefId(AssignProjectItemIdProperty, value); }
        }


        /// <summary>
        /// 分配方案明细属性
        /// </summary>
        public static readonly RefEntityProperty<AssignProjectItem> AssignProjectItemProperty =
            P<AssignRule>.RegisterRef(e => e.AssignProjectItem, AssignProjectItemIdProperty);

        /// <summary>
        /// 分配方案明细
        /// </summary>
        public AssignProjectItem AssignProjectItem
        {
            // Tied to AssignProjectItemIdProperty at registration, so this reference and
            // AssignProjectItemId are one link.
            get { return this.GetRefEntity(AssignProjectItemProperty); }
            set { this.SetRefEntity(AssignProjectItemProperty, value); }
        }

    }


    internal class AssignRuleConfig : EntityConfig<AssignRule>
    {
        protected override void ConfigMeta()
        {
            // Maps to table APS_ASSIGN_ASSIGN_RULE; the setup order matches
            // AssignProjectItemConfig.
            this.Meta.MapTable("APS_ASSIGN_ASSIGN_RULE").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
