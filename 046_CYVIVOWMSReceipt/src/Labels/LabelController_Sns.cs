/*
 * Forwards the serial numbers and optional eager-load options to the PackingLabelSnService
 * resolved from the application service container, and returns the PackingLabelSn records it
 * finds.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt.Labels
{
    public partial class LabelController
    {
        /// <summary>
        /// 按序列号取标签序列号记录
        /// </summary>
        public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<string> noList, EagerLoadOptions elo = null)
        {
            return AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(noList, elo);
        }
    }
}
