/*
 * Pairs one FittingScrapDetail result with an error message text, and is marked Serializable so
 * both travel together.
 */
using System;
using CYVIVO.EMS.Fittings.Scraps;

namespace CYVIVO.EMS.Fittings.Scraps.ViewModels
{
    [Serializable]
    public class ScrapDetailInfo
    {
        /// <summary>
        /// 输出数据
        /// </summary>
        public FittingScrapDetail Data { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg { get; set; }
    }
}
