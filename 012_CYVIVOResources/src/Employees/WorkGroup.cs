/*
 * Defines the work group stored in RES_WORK_GROUP. A group has a required unique code, a required
 * name, an optional alias, and optional links to a department, a process segment and a production
 * line. Each link is a nullable id property paired with an entity property registered against that
 * id. Employees point to their group through Employee.WorkGroupId. The group queries in
 * EmployeeController and WorkGroupController filter by department, or by code or name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessSegments;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 班组
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("班组")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class WorkGroup : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<WorkGroup>.Register(e => e.Code);
        /// <summary>
        /// Code must be present and is marked NotDuplicate. The group queries search it by
        /// substring and sort on it. Unlike Employee.Code, it has no MaxLength.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<WorkGroup>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 别名
        /// </summary>
        [Label("别名")]
        public static readonly Property<string> AliasProperty = P<WorkGroup>.Register(e => e.Alias);
        /// <summary>
        /// Alias is optional and is not part of the keyword searches, which look only at code and
        /// name.
        /// </summary>
        public string Alias
        {
            get { return GetProperty(AliasProperty); }
            set { SetProperty(AliasProperty, value); }
        }

        /// <summary>
        /// 所属部门（车间）
        /// </summary>
        [Label("部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<WorkGroup>.RegisterRefId(e => e.DepartmentId, ReferenceType.Normal);
        /// <summary>
        /// EmployeeController.GetWorkGroups filters on this id, so a group left without a
        /// department is reachable only through the unfiltered lists.
        /// </summary>
        public double? DepartmentId
        {
            get { return GetRefNullableId(DepartmentIdProperty); }
            set { SetRefNullableId(DepartmentIdProperty, value); }
        }
        /// <summary>
        /// Department and ProductLine both point at Enterprise nodes. Whether a node is a
        /// department or a line comes from that node's level, not from this entity.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<WorkGroup>.RegisterRef(e => e.Department, DepartmentIdProperty);
        public Enterprise Department
        {
            get { return GetRefEntity(DepartmentProperty); }
            set { SetRefEntity(DepartmentProperty, value); }
        }

        /// <summary>
        /// 工段
        /// </summary>
        [Label("工段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<WorkGroup>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);
        public double? ProcessSegmentId
        {
            get { return GetRefNullableId(ProcessSegmentIdProperty); }
            set { SetRefNullableId(ProcessSegmentIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<WorkGroup>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment
        {
            get { return GetRefEntity(ProcessSegmentProperty); }
            set { SetRefEntity(ProcessSegmentProperty, value); }
        }

        /// <summary>
        /// 产线（企业模型中线体层级的节点）；为空表示不限产线
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ProductLineIdProperty = P<WorkGroup>.RegisterRefId(e => e.ProductLineId, ReferenceType.Normal);
        public double? ProductLineId
        {
            get { return GetRefNullableId(ProductLineIdProperty); }
            set { SetRefNullableId(ProductLineIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> ProductLineProperty = P<WorkGroup>.RegisterRef(e => e.ProductLine, ProductLineIdProperty);
        public Enterprise ProductLine
        {
            get { return GetRefEntity(ProductLineProperty); }
            set { SetRefEntity(ProductLineProperty, value); }
        }
    }

    /// <summary>
    /// 班组实体配置
    /// </summary>
    internal class WorkGroupConfig : EntityConfig<WorkGroup>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column of RES_WORK_GROUP.
            Meta.MapTable("RES_WORK_GROUP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
