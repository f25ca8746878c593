/*
 * Declares one operation turning a list of label strings into one string, with
 * DefaultReceiptService as FallbackType.
 */
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.Interfaces
{
    [Service(FallbackType = typeof(DefaultReceiptService))]
    public interface IReceiptService
    {
        string GenerateBoxLabel(List<string> labels);
    }
}
