/*
 * Internal fallback for ITransStatistics: both the detail query and the summed query ignore
 * criteriaDto and return a new empty list, never null.
 */
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Trans
{
    internal class DefaultTransStatistics : ITransStatistics
    {
        public List<TransDtlRtnDto> GetTransactionDetails(TransDtlCriteriaDto criteriaDto)
        {
            return new List<TransDtlRtnDto>();
        }

        public List<TransDtlRtnDto> GetSumTransactionDetails(TransDtlCriteriaDto criteriaDto)
        {
            return new List<TransDtlRtnDto>();
        }
    }
}
