/*
 * Declares a generic page query returning object for any criteria type, with
 * DefaultProductModelExService as FallbackType.
 */
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    [Service(FallbackType = typeof(DefaultProductModelExService))]
    public interface IProductModelExService
    {
        object GetProductModelPage<TCriteria>(TCriteria instanceCriteria);
    }
}
