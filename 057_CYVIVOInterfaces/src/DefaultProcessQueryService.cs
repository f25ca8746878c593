/*
 * Implements IProcessQueryService; looking up a process id by code or by name throws
 * NotImplementedException instead of returning an id or null.
 */
using CYVIVO.Services;
using System;

namespace CYVIVO.Interfaces
{
    public class DefaultProcessQueryService : IProcessQueryService
    {
        public double? GetProcessIdByCode(string code)
        {
            throw new NotImplementedException();
        }

        public double? GetProcessIdByName(string name)
        {
            throw new NotImplementedException();
        }
    }
}
