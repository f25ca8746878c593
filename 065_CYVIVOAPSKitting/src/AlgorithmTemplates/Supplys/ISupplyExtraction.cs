/*
 * Contract for collecting supplies. ExtractionPointAttribute lists implementers of it when
 * isDemand is false.
 */
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys
{
    /// <summary>
    /// 供应获取.
    /// </summary>
    public interface ISupplyExtraction
    {
        List<SupplyInfo> ExtractionSupplyInfos(MrpTemplate mrpTemplate);
    }
}
