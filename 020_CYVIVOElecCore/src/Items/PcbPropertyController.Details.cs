/*
 * Adds a query to the PCB property controller that lists all detail rows of the PCB property owned
 * by one item.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Elec.Core.Items
{
    public partial class PcbPropertyController
    {
        /// <summary> 根据产品ID获取其PCB属性下的全部物料明细 </summary>
        public virtual EntityList<PcbPropertyDetail> GetPcbPropertyDetails(Double itemId)
        {
            var query = Query<PcbPropertyDetail>().Join<PcbItemProperty>((x, y) => x.PcbItemPropertyId == y.Id);
            query.Where<PcbItemProperty>((x, y) => y.ItemId == itemId);
            // View properties are eager-loaded so that the returned rows carry their derived
            // values.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
