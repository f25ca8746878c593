using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;

namespace CYVIVO.LES.RetreatItemManage
{
    /// <summary>
    /// 退料管理
    /// </summary>
    public class RetreatItemManageController : DomainController
    {
        /// <summary>
        /// 退料原因的快码组编码
        /// </summary>
        public const string ReturnReasonCatalogType = "RETURN_REASON";

        /// <summary>
        /// 快码中维护的退料原因
        /// </summary>
        public virtual EntityList<Catalog> GetReturnReasons()
        {
            return Resolve<CatalogController>().GetCatalogList(ReturnReasonCatalogType);
        }
    }
}
