/*
 * Describes one sort key under an AssignProjectItem: the SequenceProperty to sort on, an IsAsc
 * direction flag and an ExecuteOrder. The parent link is held as AssignProjectItemId and as the
 * AssignProjectItem entity registered on that id. Values go through static registered descriptors
 * rather than fields.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// Rows of this type make up AssignProjectItem.SequenceRuleList; each row points back to its
    /// item.
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntity]
    [Label("排序规则")]
    public class SequenceRule : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 属性属性
        /// </summary>
        [Label("属性")]
        public static readonly Property<SequenceProperty> PropertyProperty =
            P<SequenceRule>.Register(e => e.Property);

        /// <summary>
        /// 属性
        /// </summary>
        public SequenceProperty Property
        {
            get { return GetProperty(PropertyProperty); }
            set { SetProperty(PropertyProperty, value); }
        }

        /// <summary>
        /// 执行顺序属性
        /// </summary>
        [Label("执行顺序")]
        public static readonly Property<int> ExecuteOrderProperty =
            P<SequenceRule>.Register(e => e.ExecuteOrder);

        /// <summary>
        /// 执行顺序
        /// </summary>
        public int ExecuteOrder
        {
            // Kept per row; this class neither sorts by it nor checks it for duplicates.
            get { return this.GetProperty(ExecuteOrderProperty); }
            set { this.SetProperty(ExecuteOrderProperty, value); }
        }

        /// <summary>
        /// 是否升序属性
        /// </summary>
        [Label("是否升序")]
        public static readonly Property<bool> IsAscProperty =
            P<SequenceRule>.Register(e => e.IsAsc);

        /// <summary>
        /// 是否升序
        /// </summary>
        public bool IsAsc
        {
            // One flag per row, so each sort key in a list sets its own direction.
            get { return GetProperty(IsAscProperty); }
            set { SetProperty(IsAscProperty, value); }
        }

        /// <summary>
        /// 分配方案明细引用属性
        /// </summary>
        public static readonly IRefIdProperty AssignProjectItemIdProperty =
            P<SequenceRule>.RegisterRefId(e => e.AssignProjectItemId, ReferenceType.Parent);

        /// <summary>
        /// 分配方案明细引用
        /// </summary>
        public double AssignProjectItemId
        {
            // Cast to double like the other parent ids; registered with ReferenceType.Parent, so
            // AssignProjectItem is the parent side.
            get { return (double)(this.GetRefId(AssignProjectItemIdProperty)); }
            set { SetRefId(AssignProjectItemIdProperty, value); }
        }


        /// <summary>
        /// 分配方案明细属性
        /// </summary>
        public static readonly RefEntityProperty<AssignProjectItem> AssignProjectItemProperty =
            P<SequenceRule>.RegisterRef(e => e.AssignProjectItem, AssignProjectItemIdProperty);

        /// <summary>
        /// 分配方案明细
        /// </summary>
        public AssignProjectItem AssignProjectItem
        {
            // Registered on AssignProjectItemIdProperty, so this reference and AssignProjectItemId
            // are one parent link.
            get { return this.GetRefEntity(AssignProjectItemProperty); }
            set { this.SetRefEntity(AssignProjectItemProperty, value); }
        }

    }
}
