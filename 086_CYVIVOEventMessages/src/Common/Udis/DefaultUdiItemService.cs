/*
 * Fallback for IUdiItemService, named by the interface's Service attribute; looking up products by
 * UdiItemIds and inserting UdiItemProductlViewModel rows both throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using CYVIVO.EventMessages.Common.Udis.Models;

namespace CYVIVO.EventMessages.Common.Udis
{
    public class DefaultUdiItemService : IUdiItemService
    {
        public List<UdiItemProductlViewModel> GetByUdiItemIds(List<double> udiItemIds)
        {
            throw new NotImplementedException();
        }

        public void InsertUdiItemProducts(List<UdiItemProductlViewModel> input)
        {
            throw new NotImplementedException();
        }
    }
}
