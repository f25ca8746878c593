/*
 * Checks within a single BOM that each item and process segment pair appears at most once among
 * its details.
 */
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using System.Collections.Generic;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 生产订单BOM明细规则
    /// 同一生产订单下面的生产物料的唯一性
    /// </summary>
    public class ProductionOrderBomUniqueRule : EntityRule<ProductionOrderBom>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var inst = entity as ProductionOrderBom;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (var item in inst.ProductionOrderBomDetailList)
            {
                double itemid = item.ItemId;
                // A missing segment is keyed as 0, so item 5 with no segment gives "5|0", and a
                // second such detail is flagged.
                double techid = item.ProcessSegmentId == null ? 0 : item.ProcessSegmentId.Value;
                var key = itemid.ToString() + "|" + techid.ToString();
                if (!dic.ContainsKey(key))
                    dic.Add(key, "");
                else
                    e.BrokenDescription = "已经存在物料[{0}]工段[{1}]的数据".L10nFormat(item.Item?.Code, item.ProcessSegment?.Code);
            }
        }
    }
}
