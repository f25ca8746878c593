/*
 * Defines the department record of the organization structure. It has a required code and name,
 * optional inventory-organization and ERP ids, a manual-entry flag and a required link to an
 * OrganizationLevel. New instances start with IsByHand set to YesNo.Yes. The config maps it to
 * RES_ORGANIZATION and, among these organization configs, is the only one that calls SupportTree.
 * Lookups use OrgCriteriaProvider for criteria queries and Name as the display member.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    /// 部门
    /// </summary>
    [LabelAttribute("组织架构")]
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [CriteriaQuery(typeof(OrgCriteriaProvider))]
    public class Organization : DataEntity
    {
        public Organization()
        {
            // Because this runs in the constructor, any Organization created with new starts
            // marked as hand-entered until the value is changed.
            IsByHand = YesNo.Yes;
        }
        /// <summary>
        /// 库存组织ID
        /// </summary>
        [LabelAttribute("库存组织ID")]
        public static readonly Property<int?> InvOrgIdProperty = P<Organization>.Register(e => e.InvOrgId);
        /// <summary>
        /// 库存组织ID
        /// </summary>
        public int? InvOrgId
        {
            // Nullable int, so an organization may carry no inventory-organization id.
            get { return this.GetProperty(InvOrgIdProperty); }
            set { this.SetProperty(InvOrgIdProperty, value); }
        }
        /// <summary>
        /// 编码
        /// </summary>
        [LabelAttribute("编码")]
        [Required]
        [MaxLength(80)]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<Organization>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Code is required, at most 80 characters and declared NotDuplicate, so two
            // organizations may not share a code. Name has the same required and length rules but
            // no duplicate check.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [LabelAttribute("名称")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<Organization>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// ErpOrgId
        /// </summary>
        [LabelAttribute("ERP存储的组织ID")]
        public static readonly Property<int?> ErpOrgIdProperty = P<Organization>.Register(e => e.ErpOrgId);
        /// <summary>
        /// ERP存储的组织ID
        /// </summary>
        public int? ErpOrgId
        {
            // Nullable int, like InvOrgId, so the ERP id may be absent.
            get { return this.GetProperty(ErpOrgIdProperty); }
            set { this.SetProperty(ErpOrgIdProperty, value); }
        }

        /// <summary>
        /// 是否自己录入
        /// </summary>
        [LabelAttribute("是否手工录入")]
        public static readonly Property<YesNo> IsByHandProperty = P<Organization>.Register(e => e.IsByHand);
        /// <summary>
        /// 是否自己录入
        /// </summary>
        public YesNo IsByHand
        {
            // Typed as YesNo rather than bool, with Yes as the constructor default.
            get { return this.GetProperty(IsByHandProperty); }
            set { this.SetProperty(IsByHandProperty, value); }
        }

        /// <summary>
        /// 层级-标识属性
        /// </summary>
        [LabelAttribute("组织层级")]
        public static readonly IRefIdProperty LevelIdProperty = P<Organization>.RegisterRefId<double>(e => e.LevelId, ReferenceType.Weak);

        /// <summary>
        /// 层级-标识属性
        /// </summary>
        public double? LevelId
        {
            // Read and written through GetRefNullableId and SetRefNullableId, so LevelId can be
            // null at this layer. The Required attribute is declared on the Level entity property
            // below.
            get { return (double?)this.GetRefNullableId(LevelIdProperty); }
            set { this.SetRefNullableId(LevelIdProperty, value); }
        }
        /// <summary>
        /// 层级-实体关联属性
        /// </summary>
        [Required]
        [LabelAttribute("组织层级")]
        public static readonly RefEntityProperty<OrganizationLevel> LevelProperty = P<Organization>.RegisterRef<OrganizationLevel>(e => e.Level, LevelIdProperty);

        /// <summary>
        /// 层级-实体关联属性
        /// </summary>
        public OrganizationLevel Level
        {
            // Resolves the OrganizationLevel that LevelId points at.
            get { return GetRefEntity(LevelProperty); }
            set { this.SetRefEntity(LevelProperty, value); }
        }
    }

    internal class OrganizationConfig : EntityConfig<Organization>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_ORGANIZATION").MapAllProperties();
            Meta.DisableInvOrg();
            // Called only here among these configs, making Organization the one entity here set up
            // as a tree.
            Meta.SupportTree();
            //启用业务模型树
            Meta.EnablePhantoms();
        }
    }
}
