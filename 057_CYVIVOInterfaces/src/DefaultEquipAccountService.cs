/*
 * Implements IEquipAccountService; MakeExistQuery never returns an IEntityQueryer, since every
 * call throws NotImplementedException.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using System;

namespace CYVIVO.Interfaces
{
    public class DefaultEquipAccountService : IEquipAccountService
    {
        public IEntityQueryer MakeExistQuery(bool b)
        {
            throw new NotImplementedException();
        }
    }
}
