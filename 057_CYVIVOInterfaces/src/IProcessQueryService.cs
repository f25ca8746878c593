/*
 * Declares lookups of a nullable double process id by code or by name, with
 * DefaultProcessQueryService as FallbackType.
 */
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    [Service(FallbackType = typeof(DefaultProcessQueryService))]
    public interface IProcessQueryService
    {
        double? GetProcessIdByCode(string code);
        double? GetProcessIdByName(string name);
    }
}
