/*
 * Rejects saving a standard document when the controller finds matching stored documents. SOP
 * documents are matched on inspection type, quality category and version; all other types on
 * document type, inspection type, item and version, with the document's Id also passed.
 */
using CYVIVO.QMS.StandardDocuments;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;

namespace CYVIVO.QMS.Standards
{

    /// <summary>
    /// 标准文档规则验证 
    /// </summary>
    [DisplayName("标准文档规则验证")]
    [Description("文档类型、检验类型、质量分类（物料分类）、文档版本不能重复")]
    public class DocumentJointVerificaUniqueRule : EntityRule<StandardDocument>
    {
        public DocumentJointVerificaUniqueRule()
        {
            // Only adds and updates run this check; deletes skip it.
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
            // The check queries saved documents through the controller.
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            bool repeat = false;
            var documen = entity as StandardDocument;
            if (documen.DocType == StandardDocumentType.Sop) //SOP文件验证唯一
            {
                // Any returned row counts as a duplicate.
                repeat = AppRuntime.Service.Resolve<StandardsController>().SopDocumentJointVerificaUnique(documen.InspectionType, documen.QualityCategoryId, documen.Version, documen.Id).Count > 0;
            }
            else //检验计划和标准文档验证唯一
            {
                repeat = AppRuntime.Service.Resolve<StandardsController>().DocumentJointVerificaUnique(documen.DocType, documen.InspectionType, documen.ItemId, documen.Version, documen.Id).Count > 0;
            }
            if (repeat)
            {
                e.BrokenDescription = "已存在[文档类型]、[检验类型]、[质量分类]、[文档版本]都相同的标准文档".L10N();
            }
        }
    }
}
