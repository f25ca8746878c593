/*
 * Defines the organization level entity, a tree-structured root entity with code, name, inventory
 * organization, manual-entry flag and type. Its configuration maps it to RES_ORG_LEVEL and adds a
 * delete rule. Advanced queries on it go through OrgCriteriaProvider to
 * OrganizationController.GetOrganizationLevels. The delete rule asks the controller for child
 * levels and blocks removing a level that still has any.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;





namespace CYVIVO.Common.Organizations
{
    [Serializable]
    [RootEntity]
    [LabelAttribute("组织层级")]
    [CriteriaQuery(typeof(OrgCriteriaProvider))]
    [DisplayMember("Name")]
   public class OrganizationLevel : DataEntity
   {
       /// <summary>
       /// 构造方法
       /// </summary>
       public OrganizationLevel() :base()
       {
           // New levels start as manually entered unless a caller overwrites IsByHand afterward.
           this.IsByHand = YesNo.Yes; 
       }

       [Required]
       [Label("编码")]
       [MaxLength(80)]
       public static readonly CYVIVO.Domain.Property<string> CodeProperty = P<OrganizationLevel>.Register(e => e.Code);
       public string Code
       {
           get { return GetProperty(CodeProperty); }
           set { SetProperty(CodeProperty, value); }
       }

       [Required]
       [Label("名称")]
       [MaxLength(80)]
       public static readonly CYVIVO.Domain.Property<string> NameProperty = P<OrganizationLevel>.Register(e => e.Name);
       public string Name
       {
           get { return GetProperty(NameProperty); }
           set { SetProperty(NameProperty, value); }
       }

       [Label("库存组织ID")]
       public static readonly CYVIVO.Domain.Property<int?> InvOrgIdProperty = P<OrganizationLevel>.Register(e => e.InvOrgId);
       public int? InvOrgId
       {
           get { return GetProperty(InvOrgIdProperty); }
           set { SetProperty(InvOrgIdProperty, value); }
       }

       [Label("是否手工录入")]
       public static readonly CYVIVO.Domain.Property<YesNo> IsByHandProperty = P<OrganizationLevel>.Register(e => e.IsByHand);
       public YesNo IsByHand
       {
           get { return GetProperty(IsByHandProperty); }
           set { SetProperty(IsByHandProperty, value); }
       }

      [Label("类型")]
      [Required]
      public static readonly CYVIVO.Domain.Property<OrganizationType?> TypeProperty = P<OrganizationLevel>.Register(e => e.Type);
      public OrganizationType? Type
      {
          set { SetProperty(TypeProperty, value); }
          get { return GetProperty(TypeProperty); }
      }
   }
}
namespace CYVIVO.Common.Organizations
{
    internal class OrganizationLevelConfig : EntityConfig<OrganizationLevel>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Runs only in the Delete scope given by the RuleMeta below. The rule asks the
            // controller whether any level has this one as its TreePId, and setting
            // BrokenDescription reports the rule as broken with the localized message. Child
            // levels of any inventory organization count.
            rules.Add((o, e) =>
            {
                OrganizationLevel entity = o as OrganizationLevel;
                OrganizationController controller = AppRuntime.Service.Resolve<OrganizationController>();
                if (controller.IsHasOrgLevelChildren(entity.Id))
                {
                    e.BrokenDescription = "请先删除组织层级的子层级信息！".L10N();
                }
            },
            new RuleMeta() { Scope = EntityStatusScopes.Delete }
            );
        }

        /// <summary>
        /// MapAllProperties maps every registered property to RES_ORG_LEVEL. SupportTree gives
        /// levels the tree structure that the controller's TreePId queries and the delete rule's
        /// child check depend on.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_ORG_LEVEL").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.SupportTree();
            Meta.DisableInvOrg();
        }
    }
}
