/*
 * Extends the product BOM controller with two checks on combination replacement records.
 * ValidateSumit merges each submitted BOM's in-memory replacements with the stored ones, then
 * rejects the save when the replacement groups disagree on their main materials.
 * ValidateCombinationReplateValue accepts a property value only if a stored replacement with the
 * same definition, value, main material and item also has the same Gssp.
 */
using CYVIVO.Domain;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.Elec.Items.ProductBoms
{
    public class ProductBomElecController : ProductBomController
    {
        /// <summary>
        /// 保存之前校验数据
        /// </summary>
        /// <param name="data"></param>
        public override void ValidateSumit(EntityList data)
        {
            base.ValidateSumit(data);

            var entities = data as EntityList<ProductBom>;

            //校验一个替代组
            //一个物料在不同替代组中，物料物料分组必须完全一致。
            foreach (var item in data)
            {
                var task = (ProductBom)item;

                var combindlist = new EntityList<CombinationReplate>();
                combindlist.AddRange(task.CombinationReplateList);

                // Yields the task's own id when the submitted list contains it, so stored
                // replacements are loaded for this BOM only.
                var ids = entities.Where(x => x.Id == task.Id).Select(x => x.Id).ToList();

                //获取数据
                var olddata = AppRuntime.Service.Resolve<ProductBomController>().GetCombinationReplates(ids);

                //过滤已经有的数据
                foreach (var replate in olddata)
                {
                    // A stored record is added only if it is neither already in memory nor marked
                    // deleted in this submission, so in-memory edits take precedence over stored
                    // copies.
                    var count = combindlist.Where(x => x.Id == replate.Id).ToList().Count
                        + task.CombinationReplateList.Deleted.Count(x => x.Id == replate.Id);
                    if (count <= 0)
                    {
                        combindlist.Add(replate);
                    }
                }

                //过滤已删除的数据
                foreach (var del in olddata.DeletedList)
                {
                    combindlist.Remove(del);
                }


                // Each group's signature joins main material id and Gssp, ordered by main
                // material. count tallies the groups whose signature differs from the first
                // group's. Example: two groups both built from (1,x),(2,y) pass, but a second
                // group built from (1,x),(3,y) makes count 1 and the save fails.
                var group = combindlist.GroupBy(p => p.ReplateGroup);
                var listgroup = new List<string>();

                // With one group or none there is nothing to compare.
                if (group.Count() > 1)
                {
                    int index = 0;
                    int count = 0;

                    group.ForEach(p =>
                    {
                        StringBuilder sbStr = new StringBuilder();

                        var list = p.ToList();

                        foreach (var comb in list.OrderBy(x => x.MainMaterialId))
                        {
                            sbStr.Append(comb.MainMaterialId);
                            sbStr.Append(comb.GetGssp());
                        }

                        if (index == 0)
                            listgroup.Add(sbStr.ToString());

                        index = index + 1;
                        if (!listgroup.Contains(sbStr.ToString()))
                            count = count + 1;

                    });

                    if (count > 0)
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException("同一点位在不同替代组存在时，不同替代组的主料必须完全一致！");
                    }
                }
            }
        }

        public override bool ValidateCombinationReplateValue(CombinationReplatePropertyValue comReplateValue)
        {
            var comReplate = comReplateValue.CombinationReplate;
            var systemGssp = comReplate.GetGssp();
            var replates = Query<CombinationReplate>()
                .Join<CombinationReplatePropertyValue>((x, y) => y.CombinationReplateId==x.Id)
                .Where((x, y) => y.DefinitionId == comReplateValue.DefinitionId && y.Value == comReplateValue.Value && x.MainMaterialId == comReplate.MainMaterialId && x.ItemId == comReplate.ItemId)
                .ToList();
            foreach(var replate in replates)
            {
                // Returns on the first Gssp match; when the query finds no rows, the result is
                // false.
                if (replate.GetGssp() == systemGssp) return true;
            }
            return false;
        }

    }
}
