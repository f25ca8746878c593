/*
 * Blocks deleting a document category that still has documents. The rule is limited to the
 * deleting state and may query the data source. It asks DocumentController whether any document
 * belongs to the category, and when one does it sets a localized broken description that names the
 * category.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.ReportServerCore.Documents.Rules
{
    /// <summary>
    /// 分类引用验证规则
    /// </summary>
    [DisplayName("分类删除验证规则")]
    [Description("分类已关联不能删除")]
    public class CategoryReferenceRule : EntityRule<DocumentCategory>
    {
        /// <summary>
        /// 初始化一个<see cref="CategoryReferenceRule"/>类型的新实例。
        /// </summary>
        public CategoryReferenceRule()
        {
            Scope = EntityStatusScopes.Deleting;
            ConnectToDataSource = true;
        }

        /// <summary>
        /// 执行验证规则
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="e">规则附加信息</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            DocumentCategory docCategory = entity as DocumentCategory;

            if (AppRuntime.Service.Resolve<DocumentController>().CategoryHasDocument(docCategory.Id))
            {
                e.BrokenDescription = "分类{0}已被引用，不允许删除".L10nFormat(docCategory.Name);
            }
        }
    }
}
