/*
 * Defines the inventory organization entity, which carries Code, Name, ExternalId and Remark as
 * managed properties and is mapped to table SYS_INV_ORG. InvOrgConfig declares its mapping and
 * validations. Code and Name must be present and unique among organizations, and Code also gets a
 * unique database index. After insert, Code may not change, because an update-scope rule compares
 * it with the stored row.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.MetaModel;
using CYVIVO.Rbac.Users;

namespace CYVIVO.Rbac.InvOrgs
{
    /// <summary>
    /// 库存组织
    /// </summary>
    [Serializable]               //允许序列化
    [RootEntity]                 //聚合根实体
    [CriteriaQuery]              //自动生成条件查询对象
    [DisplayMember("Code")]      //默认显示值
    [Label("库存组织")]           //实体标签
    public class InvOrg : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<int> CodeProperty = P<InvOrg>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [MaxLength(240)]
        public static readonly Property<string> NameProperty = P<InvOrg>.Register(e => e.Name);

        /// <summary>
        /// 外部ID
        /// </summary>
        [Label("外部ID")]
        [MaxLength(240)]
        public static readonly Property<string> ExternalIdProperty = P<InvOrg>.Register(e => e.ExternalId);

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(100)]
        public static readonly Property<string> RemarkProperty = P<InvOrg>.Register(e => e.Remark);

        /// <summary>
        /// 编码
        /// </summary> 
        public int Code
        {
            // Values live in the managed property registered above rather than in a field, so
            // every read and write goes through GetProperty and SetProperty.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary> 
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 外部ID
        /// </summary> 
        public string ExternalId
        {
            get { return GetProperty(ExternalIdProperty); }
            set { SetProperty(ExternalIdProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary> 
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    /// <summary>
    /// 库存组织元数据
    /// </summary>
    internal class InvOrgConfig : EntityConfig<InvOrg>
    {        
        /// <summary>
        /// 配置实体
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_INV_ORG")
              .MapAllProperties();
            // The unique index enforces the NotDuplicateRule on Code at database level as well.
            Meta.Property(InvOrg.CodeProperty).ColumnMeta.HasIndex(IndexTypeMeta.Unique);
            // The column length is set to 300, while the property itself carries MaxLength 100.
            Meta.Property(InvOrg.RemarkProperty).ColumnMeta.HasLength(300);

            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
        }

        /// <summary>
        /// 添加验证规则
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Required rules for Code and Name come first; NotDuplicateRule then adds uniqueness
            // for the same two properties.
            rules.Add(InvOrg.CodeProperty,new Domain.Validation.RequiredRule());
            rules.Add(InvOrg.NameProperty,new Domain.Validation.RequiredRule());
            
            rules.Add(InvOrg.CodeProperty, new Domain.Validation.NotDuplicateRule());
            rules.Add(InvOrg.NameProperty, new Domain.Validation.NotDuplicateRule());
            // Runs only for updates. It loads the stored row by Id and breaks if its Code differs,
            // so a stored 5 edited to 6 is rejected and Code stays fixed once inserted.
            rules.Add((o, e) =>
            {
                var entity = o as InvOrg;
                var exitEntity = entity.GetRepository().GetById(entity.Id).CastTo<InvOrg>();
                if (exitEntity.Code != entity.Code)
                {
                    e.BrokenDescription = "库存组织编码不允许修改".L10N();
                }
            }, new RuleMeta() { Scope = EntityStatusScopes.Update });
        }
    }
}
