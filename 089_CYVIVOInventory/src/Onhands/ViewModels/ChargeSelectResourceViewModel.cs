/*
 * Defines the data behind a pending-charge screen as framework view models: one row type per
 * pending item, one per serial-number detail, and a form that pairs a production line with the
 * chosen rows. ItemChargeViewModel and ItemChargeDetailViewModel take their columns from database
 * views bound in their EntityConfig classes, while ChargeSelectResourceViewModel is a plain
 * ViewModel holding user input. Each value lives in the framework's property store, so each CLR
 * property only forwards to GetProperty/SetProperty through its registered static descriptor. The
 * form carries the chosen rows only as one string in Ids, next to the chosen WipResource, and
 * nothing here parses that string.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 待充电列表-选择充电产线
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("选择充电产线")]
    public class ChargeSelectResourceViewModel : ViewModel
    {
        /// <summary>
        /// The id descriptor is registered on its own and then passed to RegisterRef below, so the
        /// WipResource reference is keyed by this double id.
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ChargeSelectResourceViewModel>.RegisterRefId<double>(e => e.WipResourceId);
        /// <summary>
        /// GetRefId hands back an untyped value, which the getter casts to double; ids in this
        /// module are doubles, matching the Entity&lt;Double&gt; row types below.
        /// </summary>
        public double WipResourceId { get { return (double)GetRefId(WipResourceIdProperty); } set { SetRefId(WipResourceIdProperty, value); } }
        /// <summary>
        /// Must stay declared after WipResourceIdProperty because it takes that field as its key;
        /// static readonly fields initialize in textual order, so moving this line above would pass
        /// null.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ChargeSelectResourceViewModel>.RegisterRef<WipResource>(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// The label reads as a list, but the value is a single string; for example, three selected
        /// rows become one comma-joined value such as "1,2,3", and splitting it and converting back
        /// to double ids happens outside this class.
        /// </summary>
        [Label("待充电列表")]
        public static readonly Property<string> IdsProperty = P<ChargeSelectResourceViewModel>.Register(e => e.Ids);
        /// <summary>
        /// 待充电incId，用逗号分隔
        /// </summary>
        public string Ids
        {
            get
            {
                return GetProperty(IdsProperty);
            }
            set
            {
                SetProperty(IdsProperty, value);
            }
        }
    }

    /// <summary>
    /// 待充电明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("待充电明细")]
    public class ItemChargeDetailViewModel : Entity<Double>
    {
        /// <summary>
        /// 序列号/标签
        /// </summary>
        [Label("序列号/标签")]
        public static readonly Property<string> SnProperty = P<ItemChargeDetailViewModel>.Register(e => e.Sn);
        /// <summary>
        /// Holds the serial number or label text for one detail row; with the other twelve
        /// registered properties it is filled from the packing-label view bound in
        /// ItemChargeDetailViewModelEntityConfig.
        /// </summary>
        public string Sn
        {
            get
            {
                return GetProperty(SnProperty);
            }
            set
            {
                SetProperty(SnProperty, value);
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ItemChargeDetailViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Qty is decimal rather than an integer, so a single label row can carry a fractional
        /// quantity.
        /// </summary>
        public decimal Qty
        {
            get
            {
                return GetProperty(QtyProperty);
            }
            set
            {
                SetProperty(QtyProperty, value);
            }
        }

        /// <summary>
        /// The enum is written with its full CYVIVO.Core.Labels namespace, so the file needs no
        /// extra using for it.
        /// </summary>
        [Label("标签状态")]
        public static readonly Property<CYVIVO.Core.Labels.SNState> SNStateProperty = P<ItemChargeDetailViewModel>.Register(e => e.SNState);
        public CYVIVO.Core.Labels.SNState SNState
        {
            get
            {
                return GetProperty(SNStateProperty);
            }
            set
            {
                SetProperty(SNStateProperty, value);
            }
        }

        /// <summary>
        /// 物料批次
        /// </summary>
        [Label("物料批次")]
        public static readonly Property<string> LotCodeProperty = P<ItemChargeDetailViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get
            {
                return GetProperty(LotCodeProperty);
            }
            set
            {
                SetProperty(LotCodeProperty, value);
            }
        }

        /// <summary>
        /// 批次库存Id
        /// </summary>
        [Label("批次库存Id")]
        public static readonly Property<Double> LotOnhandIdProperty = P<ItemChargeDetailViewModel>.Register(e => e.LotOnhandId);
        /// <summary>
        /// LotOnhandId, ItemId, LotId, PackingLabelId and StorageLocationId are plain double
        /// values, not reference properties like WipResourceId above, so reading them never loads
        /// the related records.
        /// </summary>
        public Double LotOnhandId
        {
            get
            {
                return GetProperty(LotOnhandIdProperty);
            }
            set
            {
                SetProperty(LotOnhandIdProperty, value);
            }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleoutNoProperty = P<ItemChargeDetailViewModel>.Register(e => e.SaleoutNo);
        /// <summary>
        /// SaleoutNo and Customer are plain text columns from the view, not links to order or
        /// customer entities.
        /// </summary>
        public string SaleoutNo
        {
            get
            {
                return GetProperty(SaleoutNoProperty);
            }
            set
            {
                SetProperty(SaleoutNoProperty, value);
            }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerProperty = P<ItemChargeDetailViewModel>.Register(e => e.Customer);
        public string Customer
        {
            get
            {
                return GetProperty(CustomerProperty);
            }
            set
            {
                SetProperty(CustomerProperty, value);
            }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<Double> ItemIdProperty = P<ItemChargeDetailViewModel>.Register(e => e.ItemId);
        public Double ItemId
        {
            get
            {
                return GetProperty(ItemIdProperty);
            }
            set
            {
                SetProperty(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ItemChargeDetailViewModel>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get
            {
                return GetProperty(ProductBatchProperty);
            }
            set
            {
                SetProperty(ProductBatchProperty, value);
            }
        }

        /// <summary>
        /// 批次Id
        /// </summary>
        [Label("批次Id")]
        public static readonly Property<Double> LotIdProperty = P<ItemChargeDetailViewModel>.Register(e => e.LotId);
        public Double LotId
        {
            get
            {
                return GetProperty(LotIdProperty);
            }
            set
            {
                SetProperty(LotIdProperty, value);
            }
        }

        /// <summary>
        /// 标签Id
        /// </summary>
        [Label("标签Id")]
        public static readonly Property<Double> PackingLabelIdProperty = P<ItemChargeDetailViewModel>.Register(e => e.PackingLabelId);
        public Double PackingLabelId
        {
            get
            {
                return GetProperty(PackingLabelIdProperty);
            }
            set
            {
                SetProperty(PackingLabelIdProperty, value);
            }
        }

        /// <summary>
        /// 物料拓展属性
        /// </summary>
        [Label("物料拓展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ItemChargeDetailViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get
            {
                return GetProperty(ItemExtPropProperty);
            }
            set
            {
                SetProperty(ItemExtPropProperty, value);
            }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<Double> StorageLocationIdProperty = P<ItemChargeDetailViewModel>.Register(e => e.StorageLocationId);
        /// <summary>
        /// Here the location is a numeric id, whereas the list row type exposes it only as
        /// LocationName text.
        /// </summary>
        public Double StorageLocationId
        {
            get
            {
                return GetProperty(StorageLocationIdProperty);
            }
            set
            {
                SetProperty(StorageLocationIdProperty, value);
            }
        }
    }
    /// <summary>
    /// Binds ItemChargeDetailViewModel to a view rather than a table; because a lambda is passed
    /// and not its result, the IPackingLabel service is resolved and its query built only when the
    /// framework invokes it, not while metadata is configured.
    /// </summary>
    internal class ItemChargeDetailViewModelEntityConfig : EntityConfig<ItemChargeDetailViewModel>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered on ItemChargeDetailViewModel, so
            // each property added to that class has to line up with a column the packing-label SN
            // query returns.
            Meta.MapView(() => AppRuntime.Service.Resolve<CYVIVO.EventMessages.IPackingLabel>().GetPackingLabelSnQuery())
                  .MapAllProperties();
        }
    }

    /// <summary>
    /// 待充电记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("待充电列表")]
    [CriteriaQuery]
    [Common.Configs.EntityWithConfig(typeof(Configs.OnhandFrozenReasonConfig))]
    public class ItemChargeViewModel : Entity<Double>
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<Double> ItemIdProperty = P<ItemChargeViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// Each row is keyed by its Entity&lt;Double&gt; id; the Qty on this type is labelled
        /// available quantity, unlike the per-label Qty of the detail rows.
        /// </summary>
        public Double ItemId
        {
            get
            {
                return GetProperty(ItemIdProperty);
            }
            set
            {
                SetProperty(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemChargeViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
            set
            {
                SetProperty(ItemCodeProperty, value);
            }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemChargeViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get
            {
                return GetProperty(ItemNameProperty);
            }
            set
            {
                SetProperty(ItemNameProperty, value);
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ItemChargeViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get
            {
                return GetProperty(SpecificationModelProperty);
            }
            set
            {
                SetProperty(SpecificationModelProperty, value);
            }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ItemChargeViewModel>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get
            {
                return GetProperty(ProductBatchProperty);
            }
            set
            {
                SetProperty(ProductBatchProperty, value);
            }
        }

        /// <summary>
        /// 物料批次号
        /// </summary>
        [Label("物料批次号")]
        public static readonly Property<string> LotCodeProperty = P<ItemChargeViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get
            {
                return GetProperty(LotCodeProperty);
            }
            set
            {
                SetProperty(LotCodeProperty, value);
            }
        }

        /// <summary>
        /// 可用量
        /// </summary>
        [Label("可用量")]
        public static readonly Property<decimal> QtyProperty = P<ItemChargeViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Available quantity is a decimal for the same reason as the detail Qty, so fractional
        /// stock is kept as returned by the view.
        /// </summary>
        public decimal Qty
        {
            get
            {
                return GetProperty(QtyProperty);
            }
            set
            {
                SetProperty(QtyProperty, value);
            }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<string> LocationNameProperty = P<ItemChargeViewModel>.Register(e => e.LocationName);
        public string LocationName
        {
            get
            {
                return GetProperty(LocationNameProperty);
            }
            set
            {
                SetProperty(LocationNameProperty, value);
            }
        }

        /// <summary>
        /// 设计电量
        /// </summary>
        [Label("设计电量")]
        public static readonly Property<decimal?> ProductBatteryLevelProperty = P<ItemChargeViewModel>.Register(e => e.ProductBatteryLevel);
        /// <summary>
        /// The three threshold levels are nullable decimals, so null means no value was supplied
        /// for the item, which is distinct from 0; nothing in this type compares them with
        /// RemainingBatteryLevel.
        /// </summary>
        public decimal? ProductBatteryLevel
        {
            get
            {
                return GetProperty(ProductBatteryLevelProperty);
            }
            set
            {
                SetProperty(ProductBatteryLevelProperty, value);
            }
        }

        /// <summary>
        /// 预警电量
        /// </summary>
        [Label("预警电量")]
        public static readonly Property<decimal?> WarningBatteryLevelProperty = P<ItemChargeViewModel>.Register(e => e.WarningBatteryLevel);
        public decimal? WarningBatteryLevel
        {
            get
            {
                return GetProperty(WarningBatteryLevelProperty);
            }
            set
            {
                SetProperty(WarningBatteryLevelProperty, value);
            }
        }

        /// <summary>
        /// 禁止发货电量
        /// </summary>
        [Label("禁止发货电量")]
        public static readonly Property<decimal?> ShippingProBatteryLevelProperty = P<ItemChargeViewModel>.Register(e => e.ShippingProBatteryLevel);
        /// <summary>
        /// ShippingProBatteryLevel is a separate threshold from WarningBatteryLevel; both are only
        /// carried here, and no ordering between them is enforced by this class.
        /// </summary>
        public decimal? ShippingProBatteryLevel
        {
            get
            {
                return GetProperty(ShippingProBatteryLevelProperty);
            }
            set
            {
                SetProperty(ShippingProBatteryLevelProperty, value);
            }
        }

        /// <summary>
        /// 上次充电时间
        /// </summary>
        [Label("上次充电时间")]
        public static readonly Property<DateTime?> LastChargeTimeProperty = P<ItemChargeViewModel>.Register(e => e.LastChargeTime);
        /// <summary>
        /// A row with no recorded charge reads as null rather than as a sentinel date such as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? LastChargeTime
        {
            get
            {
                return GetProperty(LastChargeTimeProperty);
            }
            set
            {
                SetProperty(LastChargeTimeProperty, value);
            }
        }

        /// <summary>
        /// 剩余电量
        /// </summary>
        [Label("剩余电量")]
        public static readonly Property<decimal?> RemainingBatteryLevelProperty = P<ItemChargeViewModel>.Register(e => e.RemainingBatteryLevel);
        /// <summary>
        /// RemainingBatteryLevel is taken as a column from the view, not computed here from
        /// LastChargeTime or the design level.
        /// </summary>
        public decimal? RemainingBatteryLevel
        {
            get
            {
                return GetProperty(RemainingBatteryLevelProperty);
            }
            set
            {
                SetProperty(RemainingBatteryLevelProperty, value);
            }
        }

    }
    internal partial class ItemChargeViewModelEntityConfig : EntityConfig<ItemChargeViewModel>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // As in the detail config, the view is supplied through a lambda, so
            // GetItemChargeQuery on this config class runs only when the framework asks for it;
            // MapAllProperties then ties all thirteen registered properties of ItemChargeViewModel
            // to that query's columns.
            Meta.MapView(() => GetItemChargeQuery())
                  .MapAllProperties();
        }
    }
}
