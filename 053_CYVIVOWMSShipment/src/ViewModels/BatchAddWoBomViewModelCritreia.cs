/*
 * Holds the filter values for one search and runs it by passing itself to
 * ShippingOrderService.GetWoBomDatas. The filters are a work order, a product item, item code and
 * name, two planned date ranges and a boolean flag. Each filter is a static registered property
 * plus an instance accessor that reads and writes through GetProperty/SetProperty or the
 * reference-id helpers, so values sit in the base class's property store rather than in fields.
 * The work order and the product each come as a pair: a nullable id property and an entity
 * property registered against that id. Fetch is the only behaviour.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Items;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 批量添加发运单明细查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批量添加发运单明细查询")]
    public class BatchAddWoBomViewModelCritreia : Criteria
    {
        #region 公开属性

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WoIdProperty = P<BatchAddWoBomViewModelCritreia>.RegisterRefId<double>(e => e.WoId);
        /// <summary>
        /// Id side of the work-order filter, typed double? so the filter can be left unset, and
        /// read and written through the reference-id helpers rather than GetProperty/SetProperty.
        /// </summary>
        public double? WoId
        {
            get
            {
                return this.GetRefNullableId(WoIdProperty);
            }
            set
            {
                this.SetRefNullableId(WoIdProperty, value);
            }
        }
        /// <summary>
        /// Entity side of the work-order reference; it is registered with WoIdProperty as its id
        /// property, pairing it with WoId above.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WoProperty = P<BatchAddWoBomViewModelCritreia>.RegisterRef<WorkOrder>(e => e.Wo, WoIdProperty);
        public WorkOrder Wo
        {
            get
            {
                return GetRefEntity<WorkOrder>(WoProperty);
            }
            set
            {
                SetRefEntity(WoProperty, value);
            }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<BatchAddWoBomViewModelCritreia>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// Id side of the product filter, nullable like WoId, so a search need not name a product.
        /// </summary>
        public double? ProductId
        {
            get
            {
                return this.GetRefNullableId(ProductIdProperty);
            }
            set
            {
                this.SetRefNullableId(ProductIdProperty, value);
            }
        }
        /// <summary>
        /// Entity side of the product reference, typed as Item and registered against
        /// ProductIdProperty in the same way as WoProperty.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<BatchAddWoBomViewModelCritreia>.RegisterRef<Item>(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get
            {
                return GetRefEntity<Item>(ProductProperty);
            }
            set
            {
                SetRefEntity(ProductProperty, value);
            }
        }



        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BatchAddWoBomViewModelCritreia>.Register<string>(e => e.ItemCode);
        /// <summary>
        /// Code and name are separate free-text strings with no link to the Product reference, so
        /// they can be set independently of it.
        /// </summary>
        public string ItemCode
        {
            get
            {
                return this.GetProperty(ItemCodeProperty);
            }
            set
            {
                this.SetProperty(ItemCodeProperty, value);
            }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BatchAddWoBomViewModelCritreia>.Register<string>(e => e.ItemName);
        public string ItemName
        {
            get
            {
                return this.GetProperty(ItemNameProperty);
            }
            set
            {
                this.SetProperty(ItemNameProperty, value);
            }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateRange> PlanBeginDateProperty = P<BatchAddWoBomViewModelCritreia>.Register<DateRange>(e => e.PlanBeginDate);
        /// <summary>
        /// Range-typed filter on the planned start; how its bounds are compared is decided inside
        /// GetWoBomDatas, not here.
        /// </summary>
        public DateRange PlanBeginDate
        {
            get
            {
                return this.GetProperty(PlanBeginDateProperty);
            }
            set
            {
                this.SetProperty(PlanBeginDateProperty, value);
            }
        }

        /// <summary>
        /// 计划完成时间
        /// </summary>
        [Label("计划完成时间")]
        public static readonly Property<DateRange> PlanEndDateProperty = P<BatchAddWoBomViewModelCritreia>.Register<DateRange>(e => e.PlanEndDate);
        public DateRange PlanEndDate
        {
            get
            {
                return this.GetProperty(PlanEndDateProperty);
            }
            set
            {
                this.SetProperty(PlanEndDateProperty, value);
            }
        }

        /// <summary>
        /// 是否工单超发
        /// </summary>
        [Label("是否工单超发")]
        public static readonly Property<bool> IsWoShipProperty = P<BatchAddWoBomViewModelCritreia>.Register<bool>(e => e.IsWoShip);
        /// <summary>
        /// A plain bool, so unlike the nullable ids it has no unset state and always reaches the
        /// query as true or false.
        /// </summary>
        public bool IsWoShip
        {
            get
            {
                return this.GetProperty(IsWoShipProperty);
            }
            set
            {
                this.SetProperty(IsWoShipProperty, value);
            }
        }

        #endregion 公开属性

        /// <summary>
        /// 查询方法
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // Resolves the service from AppRuntime.Service at call time and hands it this object
            // itself, so every filter set above is available to GetWoBomDatas; the returned list
            // is passed back unchanged.
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetWoBomDatas(this);
        }
    }
}
