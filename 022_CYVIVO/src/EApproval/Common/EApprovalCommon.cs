/*
 * Holds the catalog type codes for e-approval tables, data sources and document numbers, used as
 * keys when catalog types are looked up.
 */
namespace CYVIVO.EApproval.Common
{
    /// <summary>
    /// 电子批业务表单对象
    /// </summary>
    public static class EApprovalCommon
    {
        public const string CatalogEApprovalTable = "EAPPROVAL_TABLE";

        public const string CatalogEApprovalDataSource = "EAPPROVAL_DATASOURCE";

        public const string CatalogEApprovalDocument = "EAPPROVAL_DOCUMENT";
    }
}
