using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using EntityMeta=CYVIVO.MetaModel.EntityMeta<CYVIVO.MES.OutSourceStocks.OutSourceStockSn>;

namespace CYVIVO.MES.OutSourceStocks
{
    /// <summary>
    /// 委外备料单序列号
    /// </summary>
    [Serializable, RootEntity]
    public class OutSourceStockSn : DataEntity
    {
        #region 客户端代码

#if Client
        /// <summary>
        /// 构造方法
        /// </summary>
        public OutSourceStockSn()
        {
        }
#endif

        #endregion

        #region 属性


        #region LineNo 行号
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly CYVIVO.Domain.Property<string> LineNoProperty = P<OutSourceStockSn>.Register(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }
        #endregion //LineNo

        #region Sn 物料标签
        /// <summary>
        /// 物料标签
        /// </summary>
        [Label("物料标签")]
        public static readonly CYVIVO.Domain.Property<string> SnProperty = P<OutSourceStockSn>.Register(e => e.Sn);
        /// <summary>
        /// 物料标签
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }
        #endregion //Sn

        #region PackageNo 上级条码
        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly CYVIVO.Domain.Property<string> PackageNoProperty = P<OutSourceStockSn>.Register(e => e.PackageNo);
        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }
        #endregion //PackageNo

        #region Qty 接收数量
        /// <summary>
        /// 接收数量
        /// </summary>
        [Label("接收数量")]
        public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = P<OutSourceStockSn>.Register(e => e.Qty);
        /// <summary>
        /// 接收数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        #endregion //Qty

        #region OutSourceStockId 委外备料单
        /// <summary>
        /// 委外备料单ID
        /// </summary>
        [Label("委外备料单")]
        public static readonly IRefIdProperty OutSourceStockIdProperty = P<OutSourceStockSn>.RegisterRefId(p => p.OutSourceStockId, ReferenceType.Default);

        /// <summary>
        /// 委外备料单
        /// </summary>
        public double OutSourceStockId
        {
            get { return (double)GetRefId(OutSourceStockIdProperty); }
            set { SetRefId(OutSourceStockIdProperty, value); }
        }

        /// <summary>
        /// 委外备料单
        /// </summary>
        public static readonly RefEntityProperty<OutSourceStock> OutSourceStockProperty = P<OutSourceStockSn>.RegisterRef<OutSourceStock>(e => e.OutSourceStock, OutSourceStockIdProperty);

        /// <summary>
        /// 委外备料单
        /// </summary>
        public OutSourceStock OutSourceStock
        {
            get { return (OutSourceStock)GetRefEntity(OutSourceStockProperty); }
            set { SetRefEntity(OutSourceStockProperty, value); }
        }

        #endregion //OutSourceStock


        #region OutSourceStockDetailId 委外备料单明细
        /// <summary>
        /// 委外备料单明细ID
        /// </summary>
        [Label("委外备料单明细")]
        public static readonly IRefIdProperty OutSourceStockDetailIdProperty = P<OutSourceStockSn>.RegisterRefId(p => p.OutSourceStockDetailId, ReferenceType.Default);

        /// <summary>
        /// 委外备料单明细
        /// </summary>
        public double OutSourceStockDetailId
        {
            get { return (double)GetRefId(OutSourceStockDetailIdProperty); }
            set { SetRefId(OutSourceStockDetailIdProperty, value); }
        }

        /// <summary>
        /// 委外备料单明细
        /// </summary>
        public static readonly RefEntityProperty<OutSourceStockDetail> OutSourceStockDetailProperty = P<OutSourceStockSn>.RegisterRef<OutSourceStockDetail>(e => e.OutSourceStockDetail, OutSourceStockDetailIdProperty);

        /// <summary>
        /// 委外备料单明细
        /// </summary>
        public OutSourceStockDetail OutSourceStockDetail
        {
            get { return (OutSourceStockDetail)GetRefEntity(OutSourceStockDetailProperty); }
            set { SetRefEntity(OutSourceStockDetailProperty, value); }
        }
        #endregion //OutSourceStockDetail

        #region ItemId 物料编码
        /// <summary>
        /// 物料编码ID
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<OutSourceStockSn>.RegisterRefId(p => p.ItemId, CYVIVO.Domain.ReferenceType.Default);

        /// <summary>
        /// 物料编码
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<OutSourceStockSn>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return (CYVIVO.Items.Item)GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion //Item

        #region LotNo 批次号
        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly CYVIVO.Domain.Property<string> LotNoProperty = P<OutSourceStockSn>.Register(e => e.LotNo);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotNo
        {
            get { return GetProperty(LotNoProperty); }
            set { SetProperty(LotNoProperty, value); }
        }
        #endregion //LotNo

        #region ShipQty 发货数量
        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public static readonly CYVIVO.Domain.Property<decimal> ShipQtyProperty = P<OutSourceStockSn>.Register(e => e.ShipQty);
        /// <summary>
        /// 发货数量
        /// </summary>
        public decimal ShipQty
        {
            get { return GetProperty(ShipQtyProperty); }
            set { SetProperty(ShipQtyProperty, value); }
        }
        #endregion //ShipQty

        #region SoNo 发运单号
        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly CYVIVO.Domain.Property<string> SoNoProperty = P<OutSourceStockSn>.Register(e => e.SoNo);
        /// <summary>
        /// 发运单号
        /// </summary>
        public string SoNo
        {
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }
        #endregion //SoNo

        #region SoLineNo 发运单行号
        /// <summary>
        /// 发运单行号
        /// </summary>
        [Label("发运单行号")]
        public static readonly CYVIVO.Domain.Property<string> SoLineNoProperty = P<OutSourceStockSn>.Register(e => e.SoLineNo);
        /// <summary>
        /// 发运单行号
        /// </summary>
        public string SoLineNo
        {
            get { return GetProperty(SoLineNoProperty); }
            set { SetProperty(SoLineNoProperty, value); }
        }
        #endregion //SoLineNo

        #region ReceiveById 接收人
        /// <summary>
        /// 接收人ID
        /// </summary>
        [Label("接收人")]
        public static readonly CYVIVO.Domain.IRefIdProperty ReceiveByIdProperty = P<OutSourceStockSn>.RegisterRefId(p => p.ReceiveById, CYVIVO.Domain.ReferenceType.Default);

        /// <summary>
        /// 接收人
        /// </summary>
        public double? ReceiveById
        {
            get { return (double?)GetRefId(ReceiveByIdProperty); }
            set { SetRefId(ReceiveByIdProperty, value); }
        }

        /// <summary>
        /// 接收人
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Resources.Employees.Employee> ReceiveByProperty = P<OutSourceStockSn>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.ReceiveBy, ReceiveByIdProperty);

        /// <summary>
        /// 接收人
        /// </summary>
        public CYVIVO.Resources.Employees.Employee ReceiveBy
        {
            get { return (CYVIVO.Resources.Employees.Employee)GetRefEntity(ReceiveByProperty); }
            set { SetRefEntity(ReceiveByProperty, value); }
        }
        #endregion //ReceiveBy

        #region ReceiveTime 接收时间
        /// <summary>
        /// 接收时间
        /// </summary>
        [Label("接收时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> ReceiveTimeProperty = P<OutSourceStockSn>.Register(e => e.ReceiveTime);
        /// <summary>
        /// 接收时间
        /// </summary>
        public DateTime? ReceiveTime
        {
            get { return GetProperty(ReceiveTimeProperty); }
            set { SetProperty(ReceiveTimeProperty, value); }
        }
        #endregion //ReceiveTime

        #region ReturnQty 退料数量
        /// <summary>
        /// 退料数量
        /// </summary>
        [Label("退料数量")]
        public static readonly CYVIVO.Domain.Property<decimal?> ReturnQtyProperty = P<OutSourceStockSn>.Register(e => e.ReturnQty);
        /// <summary>
        /// 退料数量
        /// </summary>
        public decimal? ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }
        #endregion //ReturnQty

        #region ReturnNo 退料单号
        /// <summary>
        /// 退料单号
        /// </summary>
        [Label("退料单号")]
        public static readonly CYVIVO.Domain.Property<string> ReturnNoProperty = P<OutSourceStockSn>.Register(e => e.ReturnNo);
        /// <summary>
        /// 退料单号
        /// </summary>
        public string ReturnNo
        {
            get { return GetProperty(ReturnNoProperty); }
            set { SetProperty(ReturnNoProperty, value); }
        }
        #endregion //ReturnNo

        #region ReturnLineNo 退料行号
        /// <summary>
        /// 退料行号
        /// </summary>
        [Label("退料行号")]
        public static readonly CYVIVO.Domain.Property<string> ReturnLineNoProperty = P<OutSourceStockSn>.Register(e => e.ReturnLineNo);
        /// <summary>
        /// 退料行号
        /// </summary>
        public string ReturnLineNo
        {
            get { return GetProperty(ReturnLineNoProperty); }
            set { SetProperty(ReturnLineNoProperty, value); }
        }
        #endregion //ReturnLineNo

        #region State 状态
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.LES.StockOrders.ReceiveState?> StateProperty = P<OutSourceStockSn>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public CYVIVO.LES.StockOrders.ReceiveState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        #endregion //State

        #region DistributionNo 配送单号
        /// <summary>
        /// 配送单号
        /// </summary>
        [Label("配送单号")]
        public static readonly CYVIVO.Domain.Property<string> DistributionNoProperty = P<OutSourceStockSn>.Register(e => e.DistributionNo);
        /// <summary>
        /// 配送单号
        /// </summary>
        public string DistributionNo
        {
            get { return GetProperty(DistributionNoProperty); }
            set { SetProperty(DistributionNoProperty, value); }
        }
        #endregion //DistributionNo

        #region StockOrderNo 备料单号
        /// <summary>
        /// 备料单号
        /// </summary>
        [Label("备料单号")]
        public static readonly CYVIVO.Domain.Property<string> StockOrderNoProperty = P<OutSourceStockSn>.RegisterView(e => e.StockOrderNo,p => p.OutSourceStock.No);

        /// <summary>
        /// 备料单号
        /// </summary>
        public string StockOrderNo
        {
            get { return GetProperty(StockOrderNoProperty); }
        }
        #endregion //StockOrderNo

        #region ItemName 物料名称
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<OutSourceStockSn>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion //ItemName

        #region ItemCode 物料编码
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<OutSourceStockSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        #endregion //ItemCode

        #region OutSourceItemBillNo 委外用料清单号
        /// <summary>
        /// 委外用料清单号
        /// </summary>
        [Label("委外用料清单号")]
        public static readonly CYVIVO.Domain.Property<string> OutSourceItemBillNoProperty = P<OutSourceStockSn>.RegisterView(e => e.OutSourceItemBillNo, p => p.OutSourceStock.OutSourceItemBill.No);

        /// <summary>
        /// 委外用料清单号
        /// </summary>
        public string OutSourceItemBillNo
        {
            get { return GetProperty(OutSourceItemBillNoProperty); }
        }
        #endregion //OutSourceItemBillNo
        
        #endregion

    }

}
