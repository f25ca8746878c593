using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Queries;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    public class SupplierExtController : DomainController
    {
        /// <summary>
        /// Returns the first requirement row for the supplier, or the default when none exists.
        /// View properties load eagerly.
        /// </summary>
        public virtual SupplierRequire GetSupplierRequire(double supplierId)
        {
            return Query<SupplierRequire>().Where(p => p.SupplierId == supplierId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
