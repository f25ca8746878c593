/*
 * Implements IProductModelExService; GetProductModelPage accepts criteria of any type TCriteria,
 * but every call throws NotImplementedException.
 */
using CYVIVO.Services;
using System;

namespace CYVIVO.Interfaces
{
    public class DefaultProductModelExService : IProductModelExService
    {
        public object GetProductModelPage<TCriteria>(TCriteria instanceCriteria)
        {
            throw new NotImplementedException();
        }
    }
}
