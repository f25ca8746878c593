/*
 * Declares one operation returning an IEntityQueryer from a bool, with DefaultEquipAccountService
 * as FallbackType.
 */
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    [Service(FallbackType = typeof(DefaultEquipAccountService))]
    public interface IEquipAccountService
    {
        IEntityQueryer MakeExistQuery(bool b);
    }
}
