/*
 * Defines the standard type entity with a required, unique code and name and an optional
 * description of up to 4000 characters, and configures its storage and delete-time validation. The
 * registered static properties carry the label, length and uniqueness attributes, and the instance
 * accessors read and write through them. StandardTypeConfig maps every property to the
 * BD_STANDARD_TYPE table and adds a rule that blocks deleting a type while a sampling plan refers
 * to it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 标准类型META
    /// </summary>
    [System.ComponentModel.Description("BD.StandardType")]
    public partial class StandardType : DataEntity
    {
        #region RegisterProperty

        /// <summary>
        /// 编码属性
        /// </summary>
        [ObjectModel.Label("编码")]
        [Domain.MaxLength(50)]
        [Domain.NotDuplicate]
        [Domain.Required]
        public static readonly Domain.Property<string> CodeProperty = P<StandardType>.Register(e => e.Code);

        /// <summary>
        /// 名称属性
        /// </summary>
        [ObjectModel.Label("名称", FormatString = "")]
        [Domain.MaxLength(50)]
        [Domain.NotDuplicate]
        [Domain.Required]
        public static readonly Domain.Property<string> NameProperty = P<StandardType>.Register(e => e.Name);

        /// <summary>
        /// 描述属性
        /// </summary>
        [ObjectModel.Label("说明")]
        [Domain.MaxLength(4000)]
        public static readonly Domain.Property<String> DescriptionProperty = P<StandardType>.Register(e => e.Description);

        #endregion RegisterProperty

        #region Poperties

        /// <summary>
        /// 编码信息
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
        #endregion Poperties
    }

    /// <summary>
    /// 标准类型配置。
    /// </summary>
    class StandardTypeConfig : EntityConfig<StandardType>
    {
        /// <summary>
        /// MapAllProperties maps each registered property to a column, and the description column
        /// is then given length 4000 explicitly so the stored width matches the MaxLength(4000)
        /// attribute.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("BD_STANDARD_TYPE").MapAllProperties();
            Meta.Property(StandardType.DescriptionProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The rule is tied to SamplingPlan.StandardTypeIdProperty and scoped to Delete, so
            // only deletions are checked and editing a type in use stays allowed; the message
            // names the type by its Name.
            rules.AddRule(new NotUsedByReferenceRule
            {
                ReferenceProperty = new ConcreteProperty(SamplingPlan.StandardTypeIdProperty, typeof(SamplingPlan)),
                MessageBuilder = (entity, index) =>
                 {
                     var model = entity as StandardType;
                     return "无法删除标准类型：{0}，已经关联了抽样方案。".L10nFormat(model.Name);
                 }
            }, new RuleMeta()
            {
                Scope = EntityStatusScopes.Delete
            });

            // Rules declared by the base configuration are added after this one.
            base.AddValidations(rules);
        }
    }
}
