/*
 * Rejects a document whose Name and DocumentType pair already exists. The same name can therefore
 * be reused across different document types. The rule queries the data source to compare against
 * stored documents and reports the fixed message "名称不能重复".
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CYVIVO.ReportServerCore.Documents.Rules
{
    /// <summary>
    /// 报表名称重复验证规则
    /// </summary>
    [DisplayName("名称不能重复")]
    [Description("名称不能重复")]
    public class ReportNametDuplicateRule : NotDuplicateRule<DocumentBase>
    {
        /// <summary>
        /// 初始化一个<see cref="ReportNametDuplicateRule"/>类型的新实例。
        /// </summary>
        public ReportNametDuplicateRule()
        {
            ConnectToDataSource = true;
            Properties.Add(DocumentBase.NameProperty);
            Properties.Add(DocumentBase.DocumentTypeProperty);
            MessageBuilder = e => "名称不能重复";
        }
    }
}
