/*
 * Builds an approval request URL by appending the document subject, ids, template id and a
 * URL-escaped JSON flow parameter as query-string values to the given base URL.
 */
using System;

namespace CYVIVO.MES.TaskManagement.Proofs.Models
{
    /// <summary>
    /// 审批表单参数类
    /// </summary>
    public class OaApproveBuider: RequestOaBuilder
    {
        /// <summary>
        /// 流程参数
        /// </summary>
        public string FlowParam { get; set; } = "{\"operationType\":\"handler_pass\",     \"auditNote\":\"已阅，同意\",\"handler\":{\"LoginName\":\"00000000001\"} }";


        /// <summary>
        /// 添加流程参数到URL中
        /// </summary>
        public override string BuildUrl(string baseUrl)
        {
            // Escaping keeps the JSON's quotes, braces, spaces and Chinese note text from
            // splitting or corrupting the query string.
            string jsonString = Uri.EscapeDataString(FlowParam);
            return baseUrl + $"?docSubject={Uri.EscapeDataString(DocSubject)}&fdId={FdId}&fdTemplateId={FdTemplateId}&flowParam={jsonString}";
        }
    }
}
