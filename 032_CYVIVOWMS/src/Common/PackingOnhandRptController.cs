/*
 * Builds the packing on-hand report from a criteria object. Each criterion that is filled in adds
 * one more Where clause to a single query. Text fields match by substring, while ids and enum
 * states match exactly. The item join lets the name and item-group filters reach item columns.
 * Ordering from the criteria is applied before paging, so the requested page is cut from rows that
 * are already sorted.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 装箱在库报表
    /// </summary>
    public class PackingOnhandRptController : DomainController
    {
        public virtual EntityList<PackingOnhandRpt> GetPackingOnhandRpt(PackingOnhandRptCriteria criteria)
        {
            IEntityQueryer<PackingOnhandRpt> query = Query<PackingOnhandRpt>();
            // The Item join is needed by the item-name and item-group filters below.
            query.Join<Item>((x, i) => x.ItemId == i.Id);

            if (criteria.PackageNo.IsNotEmpty()) query.Where(p => p.PackageNo.Contains(criteria.PackageNo));
            // The check looks at the Item reference being set, but the filter compares its ItemId;
            // warehouse and storage location below follow the same pattern.
            if (criteria.Item != null) query.Where(p => p.ItemId == criteria.ItemId);
            if (!criteria.ItemName.IsNullOrEmpty()) query.Where<Item>((x, i) => x.ItemId == i.Id && i.Name.Contains(criteria.ItemName));
            if (criteria.ItemGroupId.IsNotEmpty())
            {
                List<string> newFormSystemSourceIds = criteria.ItemGroupId.Split(',').ToList();
                List<double> itemIds = new List<double>();
                foreach (var item in newFormSystemSourceIds)
                {
                    itemIds.Add(Convert.ToDouble(item));
                }
                query.Where(p => itemIds.Contains(p.Item.ItemGroup.Id));
            }

            if (criteria.Warehouse != null) query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (criteria.StorageLocation != null) query.Where(p => p.StorageLocationId == criteria.StorageLocationId);

            if (criteria.Lot.IsNotEmpty()) query.Where(p => p.Lot.Contains(criteria.Lot));
            if (criteria.Lpn.IsNotEmpty()) query.Where(p => p.Lpn.Contains(criteria.Lpn));
            if (criteria.StorerCode.IsNotEmpty()) query.Where(p => p.StorerCode.Contains(criteria.StorerCode));
            if (criteria.ProjectNo.IsNotEmpty()) query.Where(p => p.ProjectNo.Contains(criteria.ProjectNo));
            if (criteria.TaskNo.IsNotEmpty()) query.Where(p => p.TaskNo.Contains(criteria.TaskNo));
            // Both sides are cast to int, so the state is compared by its numeric value.
            if (criteria.OnhandState != null) query.Where(p => (int)p.OnhandState == (int)criteria.OnhandState.Value);
            if (criteria.OrderNo.IsNotEmpty()) query.Where(p => p.OrderNo.Contains(criteria.OrderNo));
            if (criteria.PackageState != null) query.Where(p => p.PackageState == criteria.PackageState.Value);
            if (criteria.LastState != null) query.Where(p => p.LastState == criteria.LastState.Value);

            var eagerModel = new EagerLoadOptions();
            query.OrderBy(criteria.OrderInfoList);
            // PagingInfo limits the result to the requested page, and LoadWithViewProperty eagerly
            // loads the view properties.
            EntityList<PackingOnhandRpt> list = query.ToList(criteria.PagingInfo, eagerModel.LoadWithViewProperty());
            return list;
        }
    }
}
