/*
 * Defines one detail row of a category inspection standard, and sets its validation and table
 * mapping. The row is tied to its parent standard by a nullable id that is registered as the
 * parent reference. Validation requires a sampling step. It also rejects a row on add or update
 * when another row has the same inspection category, item category, item name, inspection mode and
 * parent standard id. The mapping leaves out the foreign key on the parent id, does not store the
 * recurring-detail id, and widens two text columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 分类检验标准明细
    /// </summary>
    [ChildEntity]
    [DisplayMember("Name")]
    [Label("分类检验标准明细")]
    [Serializable]
    public class CategoryInspectionDetail : InspectionStandardRecurDetailBase
    {
        /// <summary>
        /// Registered with ReferenceType.Parent, so this id names the owning
        /// CategoryInspectionStandard, whose DetailList holds these rows.
        /// </summary>
        [Label("分类检验标准")]
        public static readonly IRefIdProperty CategoryInspectionIdProperty = P<CategoryInspectionDetail>.RegisterRefId(e => e.CategoryInspectionId, ReferenceType.Parent);

        /// <summary>
        /// 数据实体ID（引用属性）。
        /// </summary>
        public Double? CategoryInspectionId
        {
            get { return this.GetRefNullableId(CategoryInspectionIdProperty); }
            set { this.SetRefNullableId(CategoryInspectionIdProperty, value); }
        }

        public static readonly RefEntityProperty<CategoryInspectionStandard> CategoryInspectionProperty = P<CategoryInspectionDetail>.RegisterRef(e => e.CategoryInspection, CategoryInspectionIdProperty);

        public CategoryInspectionStandard CategoryInspection
        {
            get { return this.GetRefEntity(CategoryInspectionProperty); }
            set { this.SetRefEntity(CategoryInspectionProperty, value); }
        }
    }

    internal class CategoryInspectionDetailConfig : EntityConfig<CategoryInspectionDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
                {
                    var entity = (CategoryInspectionDetail)o;
                    // SamplingStepId is inherited and nullable. Only a missing value breaks the
                    // rule; any id, zero included, passes.
                    if (!entity.SamplingStepId.HasValue)
                    {
                        e.BrokenDescription = "抽样过程不可为空".L10N();
                    }
                },
            });

            // A row is a duplicate only when all five listed properties match another row. The
            // RuleMeta scope runs this check on add and update.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties =
                {
                    InspectionStandardRecurDetailBase.InspectionCategoryProperty, InspectionItemBase.CategoryProperty, 
                    InspectionItemBase.NameProperty, InspectionItemBase.InspectionModeIdProperty, CategoryInspectionDetail.CategoryInspectionIdProperty
                },
                MessageBuilder = o => "[检验类别]、[项目类别]、[检验项目]、[检验方式]、[检验标准]、[检验标准版本]不能重复添加".L10nFormat(),
            }, new RuleMeta()
            {
                Scope = EntityStatusScopes.Add | EntityStatusScopes.Update,
            });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_INSP_CTG_DETAIL").MapAllProperties();

            // The parent id column is declared without a foreign key constraint.
            Meta.Property(CategoryInspectionDetail.CategoryInspectionIdProperty).ColumnMeta.IgnoreFK();

            // RecurInspDetailId is inherited but gets no column in this table, so it is not
            // persisted with these rows.
            Meta.Property(InspectionStandardRecurDetailBase.RecurInspDetailIdProperty).DontMapColumn();

            // Inspection basis and technical requirements (next step) both get columns 3000
            // characters long.
            Meta.Property(InspectionItemBase.InspectionBasisProperty).ColumnMeta.HasLength(3000);

            Meta.Property(InspectionItemBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(3000);

            Meta.EnablePhantoms();

            Meta.EnableSort();
        }
    }
}
