/*
 * Query criteria for packing-label printing: the filter fields are inherited, and a fetch passes
 * this object to the resolved PackingLabelExService to get the matching labels.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Portal.Labels
{
    /// <summary>
    /// 标签打印查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("标签打印查询")]
    public class PtPackingLabelExtCriteria : PackingLabelExCriteria
    {
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PackingLabelExService>().CriteriaGetPackingLabels(this);
        }
    }
}
