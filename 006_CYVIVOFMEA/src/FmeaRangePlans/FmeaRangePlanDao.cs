/*
 * Range plans are queried from the data store here. The duplicate check counts other plans for the
 * same item whose joined standard has the plan's FMEA type. The paged item lists join items to
 * plans or experiences and then apply Distinct, so an item is listed once. An optional keyword
 * narrows each list by code or name.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.FMEA.Experiences;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using System;
using System.Linq;

namespace CYVIVO.FMEA.FmeaRangePlans
{
   public class FmeaRangePlanDao : BaseDao<FmeaRangePlan>
    {

        public virtual bool IsExistDuplicatePlan(FmeaRangePlan plan)
        {
            var fmeaType = plan.FmeaStandard?.FmeaType;
            // Excluding the plan's own Id lets an edited plan pass: with one saved plan for item
            // 5, re-saving it counts 0, while a new plan for item 5 with the same type counts 1.
            var count = Query().Join<FmeaStandard>((p, s) => p.FmeaStandardId == s.Id).Where((p, s) =>  p.ItemId == plan.ItemId && s.FmeaType == fmeaType && p.Id != plan.Id).Count();
            return count >= 1;
        }

        public virtual EntityList<Item> GetFmeaPlanProducts(PagingInfo pagingInfo, string keyword)
        {
            // An item with plans of several FMEA types is listed once.
            var queryer = DB.Query<Item>().Join<FmeaRangePlan>((i, p) => i.Id == p.ItemId).Distinct();
            // Only runs when a keyword is given; it matches the item's code or name.
            if (keyword.IsNotEmpty()) queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<Item> GetFmeaExperienceProducts(FmeaType? fmeaType, PagingInfo pagingInfo, string keyword)
        {
            var queryer = DB.Query<Item>().Join<FmeaExperience>((i, p) => i.Id == p.ItemId).Distinct();
            // Without a type, items with an experience of any FMEA type are listed.
            if(fmeaType.HasValue) queryer.Where((i, p) => p.FmeaType == fmeaType);
            if (keyword.IsNotEmpty()) queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ProductBom> GetProductBoms(double itemId, PagingInfo pagingInfo, string keyword)
        {
            // Only BOM rows that belong to the given product are selected; the keyword then
            // matches the row's name or code.
            var queryer = DB.Query<ProductBom>().Where(p => p.ProductId == itemId);
            if (!keyword.IsNullOrEmpty()) queryer.Where(p => p.Name.Contains(keyword)|| p.Code.Contains(keyword));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
