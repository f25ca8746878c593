/*
 * Hands the lowercase getGenerateSchedulingData a fresh list by ref to fill, then returns that
 * list, so results from separate calls never mix.
 */
using System.Collections.Generic;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController
    {
        /// <summary>
        /// 物料在产品BOM中（物料组 YF00025）的子件排产数据，逐层展开并乘上上层用量
        /// </summary>
        private List<GenerateSchedulingData> GetGenerateSchedulingData(double itemId)
        {
            var productBomList = new List<GenerateSchedulingData>();
            getGenerateSchedulingData(itemId, ref productBomList);
            return productBomList;
        }
    }
}
