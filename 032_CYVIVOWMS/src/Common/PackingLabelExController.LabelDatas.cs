/*
 * Looks up packing labels, with view properties, by a list of label numbers.
 */
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController
    {
        /// <summary>
        /// 按标签号集合查询包装标签（含视图属性）
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelDatas(List<string> labelList)
        {
            // The result comes straight from GetByNos, with no filtering here.
            return GetByNos(labelList);
        }
    }
}
