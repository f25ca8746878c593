/*
 * Asks LawnController whether lawn details exist for a rolled check's non-empty label codes,
 * joined by commas.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.QMS.QualityExceptions.Lawns;

namespace CYVIVO.QMS.RolledChecks
{
    public partial class RolledCheckController
    {
        /// <summary>
        /// 草卷（主标签及其卷标签）下是否存在未处理完成的质量异常清单
        /// </summary>
        private bool IsExistsLawnDetail(RolledCheck rolledCheck)
        {
            // Dropping null or empty labels keeps the joined string free of stray commas, e.g. "A"
            // rather than "A,".
            var labels = new List<string> { rolledCheck.ItemLabelCode, rolledCheck.JoinItemLabelNo }.Where(p => !string.IsNullOrEmpty(p));
            return AppRuntime.Service.Resolve<LawnController>().ValidateExistsLawnDetail(string.Join(",", labels));
        }
    }
}
