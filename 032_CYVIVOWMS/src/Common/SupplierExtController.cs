/*
 * Looks up a supplier's delivery requirements: GetSupplierRequire queries SupplierRequire by
 * SupplierId and returns the first match with view properties eagerly loaded, or null when none
 * exists.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using System.Linq;

namespace CYVIVO.WMS.Common
{
    #region 供应商
    public class SupplierExtController : DomainController
    {
        /// <summary>
        /// 获取供应商送货要求
        /// </summary>
        /// <param name="supplierId"></param>
        /// <returns></returns>
        public virtual SupplierRequire GetSupplierRequire(double supplierId) => Query<SupplierRequire>().Where(p => p.SupplierId == supplierId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
    }
    #endregion
}
