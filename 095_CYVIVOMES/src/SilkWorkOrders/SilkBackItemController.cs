/*
 * Serves the queries behind back-material ratio maintenance: a filtered, paged list of
 * SilkBackItem rows driven by a criteria object, an item picker and a code lookup both limited to
 * items whose group code is "YF00020", a four-field ratio lookup and a process lookup by name.
 * Each method opens its own query, so calls share no state.
 */
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;
using CYVIVO.MES.SilkWorkOrders.Enum;
using System;
using System.Linq;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 回料比例维护Controller
    /// </summary>
    public class SilkBackItemController : DomainController
    {
        /// <summary>
        /// T_MES_SilkBackItem的查询列表
        /// </summary>
        public virtual EntityList<SilkBackItem> GetSilkBackItemList(SilkBackItemCriteria criteria)
        {
            // Each filter below is added only when its criterion is set, so an empty string or a
            // null leaves that column unfiltered.
            var query = Query<SilkBackItem>();
            if (criteria.SilkModel != "")
            {
                query.Where(p => p.SilkModel.Contains(criteria.SilkModel.ToFuzzyQuery()));
            }
            if (criteria.Color != "")
            {
                query.Where(p => p.Color.Contains(criteria.Color.ToFuzzyQuery()));
            }
            if (criteria.BackItemType != null)
            {
                query.Where(p => p.BackItemType == criteria.BackItemType);
            }
            // Null and 0 both mean no item filter, so a criteria with ItemId = 0 returns rows for
            // every item.
            if (criteria.ItemId != null&&criteria.ItemId!=0)
            {
                query.Where(p => p.ItemId == criteria.ItemId);
            }
            // Paging comes from the criteria's PagingInfo, and view properties are loaded together
            // with the rows.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual CYVIVO.Domain.EntityList<CYVIVO.Items.Item> GetItemList(PagingInfo pagingInfo, string keyword)
        {
            // The left join to ItemGroup lets the Where test the group's Code, which limits the
            // results to items of that one group.
            var query = Query<CYVIVO.Items.Item>().LeftJoin<CYVIVO.Items.ItemGroups.ItemGroup>((x, y) => x.ItemGroupId == y.Id)
               .Where<CYVIVO.Items.ItemGroups.ItemGroup>((x, y) => y.Code == "YF00020");
            // A null or empty keyword returns the whole group; otherwise an item matches when its
            // code or its name contains the keyword.
            if (!StringExtension.IsNullOrEmpty(keyword))
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 用料号获取料号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual CYVIVO.Items.Item GetItemFromCode(string code)
        {
            // Applies the same group limit as GetItemList but matches the code exactly, giving
            // null when no item in that group has it.
            var query = Query<CYVIVO.Items.Item>().LeftJoin<CYVIVO.Items.ItemGroups.ItemGroup>((x, y) => x.ItemGroupId == y.Id)
               .Where<CYVIVO.Items.ItemGroups.ItemGroup>((x, y) => y.Code == "YF00020").Where(p => p.Code == code).FirstOrDefault();
            return query;
        }
        /// <summary>
        /// 获取草丝内的回料比例维护
        /// </summary>
        /// <param name="ProcessId"></param>
        /// <param name="SilkModel"></param>
        /// <param name="Color"></param>
        /// <param name="CompareType"></param>
        /// <returns></returns>
        public virtual SilkBackItem GetSilkBackItem(double ProcessId, string SilkModel, string Color, CompareType CompareType)
        {
            // All four fields must match exactly; FirstOrDefault gives null when none match and
            // the first row found when several do.
            var item = Query<SilkBackItem>().Where(p => p.ProcessId == ProcessId && p.SilkModel == SilkModel && p.Color == Color && p.CompareType == CompareType).FirstOrDefault();
            return item;
        }
        /// <summary>
        /// 用Name获取Process
        /// </summary>
        /// <returns></returns>
        public virtual CYVIVO.Tech.Processs.Process GetProcessFromName(string Name)
        {
            // Matches the name exactly and gives null when no process has it.
            var item = Query<CYVIVO.Tech.Processs.Process>().Where(p => p.Name == Name).FirstOrDefault();
            return item;
        }
    }
}
