/*
 * Implements IReceiptService; GenerateBoxLabel takes a list of label strings and throws
 * NotImplementedException instead of returning a string.
 */
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.Interfaces
{
    public class DefaultReceiptService : IReceiptService
    {
        public string GenerateBoxLabel(List<string> labels)
        {
            throw new NotImplementedException();
        }
    }
}
