/*
 * Wraps item stock data from ItemExtController and reports which items are batch-, serial- or
 * location-managed or splittable. The single-id constructor fills ItemStockData, which the Check
 * methods read. The list constructor fills ItemStockDatas, which the Get...Items methods read. A
 * constructor leaves the other field at its initializer, a new empty object or list, so methods
 * from the other group answer from that empty data.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// ItemStockDataHandle
    /// </summary>
    [Service(FallbackType = typeof(ItemStockDataHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ItemStockDataHandle
    {
        /// <summary>
        /// ItemStockDataHandle
        /// <para>构造函数</para>
        /// </summary>
        public ItemStockDataHandle(double itemId)
        {
            // The eager-load options request view properties, so view values on the returned stock
            // data come filled in.
            ItemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId, new EagerLoadOptions().LoadWithViewProperty());
        }

        public ItemStockDataHandle(List<double> itemIds, EagerLoadOptions elo = null)
        {
            ItemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds, elo);
        }

        /// <summary>
        /// 物料库存数据
        /// </summary>
        public ItemStockData ItemStockData { get; set; } = new ItemStockData();

        public EntityList<ItemStockData> ItemStockDatas { get; set; } = new EntityList<ItemStockData>();

        /// <summary>
        /// 物料是否批次管理
        /// </summary>
        public virtual bool CheckIsBatch()
        {
            // A null ItemStockData or a null IsBatch gives false.
            return ItemStockData?.IsBatch.GetValueOrDefault() ?? false;
        }
        /// <summary>
        /// 物料是否序列号管理
        /// </summary>
        public virtual bool CheckIsSerialNumber()
        {
            return ItemStockData != null && ItemStockData.CheckIsSerialNumber();
        }
        /// <summary>
        /// 物料是否货位管理
        /// </summary>
        public virtual bool CheckIsLocation()
        {
            return ItemStockData != null && ItemStockData.CheckIsLocation();
        }

        /// <summary>
        /// 获取货位管理物料
        /// </summary>
        public virtual Dictionary<double, double> GetLocationItems()
        {
            // Keeps items with IsSerialNumber true and SerialModel Location; a null IsSerialNumber
            // counts as false. ToDictionary(p => p) maps each id to itself for lookup, and a
            // repeated ItemId in ItemStockDatas makes it throw ArgumentException.
            return ItemStockDatas.Where(f => f.IsSerialNumber.GetValueOrDefault() && f.SerialModel == SerialModel.Location).Select(f => f.ItemId).ToDictionary(p => p);
        }
        /// <summary>
        /// 获取序列号管理物料
        /// </summary>
        public virtual Dictionary<double, double> GetSerialItems()
        {
            return ItemStockDatas.Where(f => f.IsSerialNumber.GetValueOrDefault()).Select(f => f.ItemId).ToDictionary(p => p);
        }
        /// <summary>
        /// 获取批次管理物料
        /// </summary>
        public virtual Dictionary<double, double> GetIsBatchItems()
        {
            return ItemStockDatas.Where(f => f.IsBatch.GetValueOrDefault()).Select(f => f.ItemId).ToDictionary(p => p);
        }

        public virtual Dictionary<double, double> GetCanSplitItems()
        {
            // Keeps only entries whose NoSplit equals false, then maps each such ItemId to itself.
            return ItemStockDatas.Where(f => f.NoSplit==false).Select(f => f.ItemId).ToDictionary(p => p);
        }



    }
}
