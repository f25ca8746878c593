/*
 * Abstract base for OA request builders, whose subclasses turn a base address into the full URL
 * via BuildUrl.
 */
namespace CYVIVO.MES.TaskManagement.Proofs.Models
{
    /// <summary>
    /// OA请求构造基类
    /// </summary>
    public abstract class RequestOaBuilder
    {
        public abstract string BuildUrl(string baseUrl);

        public string DocSubject { get; set; }

        public string FdId { get; set; }

        public string FdTemplateId { get; set; }
    }
}
