/*
 * Caches each item's production lead day in a dictionary keyed by item id and answers lead-day
 * lookups from that cache. The class is declared with a singleton life style. The dictionary is
 * only assigned by Load, so Load must run before GetProductLeadDay. Calling Load again replaces
 * the whole cache.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Resources;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.APS.Kitting.LoadingAssignRules;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    /// <summary>
    /// 产品生产前置天池
    /// </summary>
    [Service(FallbackType = typeof(ProductLeadDayPool), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ProductLeadDayPool
    {

        protected Dictionary<double, ItemProductLeadDay> DicItemProductLeadDay { get; private set; }
        protected ItemController ItemCtrl { get; set; }

        /// <summary>
        /// 初始化池子
        /// </summary>
        public ProductLeadDayPool()
        {
            ItemCtrl = AppRuntime.Service.Resolve<ItemController>();


        }


        /// <summary>
        /// 初始化池子
        /// </summary>
        public virtual void Load(List<ItemProductLeadDay> itemLeads)
        {
            // A null or empty argument makes the pool fetch every item's lead day from ItemCtrl
            // instead.
            if (itemLeads.IsNullOrEmpty())
            {
                itemLeads = ItemCtrl.GetItemProductLeadDay();
            }



            // Entries with no ProductLeadDay are dropped, so the Value read during lookup always
            // has a value. ToDictionary throws if two remaining entries share an ItemId.
            DicItemProductLeadDay =
               itemLeads.Where(p=>p.ProductLeadDay.HasValue).ToDictionary(x => x.ItemId);
        }

        public virtual int GetProductLeadDay(double factoryId, double productModelId, double itemId, decimal qty, double routeId, List<ItemPropertyInfo> ItemPropertyInfoList)
        {
            ItemProductLeadDay itemLead = null;
            if (DicItemProductLeadDay.TryGetValue(itemId, out itemLead))
            {
                return itemLead.ProductLeadDay.Value;
            }


            // An item absent from the cache yields 0 lead days, and so does an item whose lead day
            // was null.
            return  0;
        }
    }
}
