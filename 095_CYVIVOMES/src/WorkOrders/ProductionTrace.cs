/*
 * Records one row of material traceability for medical device production. Each row links a
 * produced product (serial number, item and quantity, plus an optional work order and process
 * step) to one consumed material. For that material it keeps the serial number, item, quantity,
 * lot, production batch, UDI, registration certificate and certificate expiry, along with two
 * flags. Every reference is a pair of properties: a double id registered with RegisterRefId and an
 * entity property registered with RegisterRef on top of that id. Table mapping and storage options
 * are set in ProductionTraceEntityConfig.
 */
using CYVIVO.Commom.Entities;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Util;
using System;
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 医疗器械生产过程原材料追溯表
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("医疗器械生产过程原材料追溯表")]

    public class ProductionTrace : DataEntity
    {
        /// <summary>
        /// 获取或设置 序列号
        /// </summary>
        public string Sn
        {
            // Sn is the serial number of the produced product, stored as a plain string with no
            // format check in this class.
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }
        /// <summary>
        /// 序列号 静态属性
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<ProductionTrace>.Register(e => e.Sn);

        /// <summary>
        /// 获取或设置 产品物料
        /// </summary>
        public double ItemId
        {
            // ItemId is declared non-nullable, so it is read with GetRefId and cast to double.
            // WorkOrderId, ProcessId and UseItemId use the nullable-id API instead.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 产品物料 静态属性
        /// </summary>
        [Label("产品物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductionTrace>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 获取或设置 
        /// </summary>
        public Item Item
        {
            // Item is the entity side of the product reference; ItemProperty is registered against
            // ItemIdProperty, so both describe one link.
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 产品物料 关系属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductionTrace>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 获取或设置 产品数量
        /// </summary>
        public decimal Qty
        {
            // Qty holds the product quantity as a non-nullable decimal, unlike UseQty on the
            // material side.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 产品数量 静态属性
        /// </summary>
        [Label("产品数量")]
        public static readonly Property<decimal> QtyProperty = P<ProductionTrace>.Register(e => e.Qty);

        /// <summary>
        /// 获取或设置 生产订单
        /// </summary>
        public double? WorkOrderId
        {
            // WorkOrderId goes through GetRefNullableId/SetRefNullableId and is cast to double?,
            // so a trace row may carry no work order at all.
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 生产订单 静态属性
        /// </summary>
        [Label("生产订单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ProductionTrace>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// 获取或设置 
        /// </summary>
        public WorkOrder WorkOrder
        {
            // Returns the WorkOrder entity for WorkOrderId through WorkOrderProperty, which is
            // registered on top of WorkOrderIdProperty.
            get { return GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 生产订单 关系属性
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ProductionTrace>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 获取或设置 工序
        /// </summary>
        public double? ProcessId
        {
            // ProcessId is an optional reference to a process step and uses the nullable-id API,
            // like WorkOrderId.
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序 静态属性
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProductionTrace>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 获取或设置 
        /// </summary>
        public CYVIVO.Tech.Processs.Process Process
        {
            // Process is written fully qualified as CYVIVO.Tech.Processs.Process because the using
            // list does not import that namespace.
            get { return GetRefEntity<CYVIVO.Tech.Processs.Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 工序 关系属性
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<ProductionTrace>.RegisterRef<CYVIVO.Tech.Processs.Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 获取或设置 用料Sn
        /// </summary>
        public string UseSn
        {
            // UseSn is the serial number of the consumed material, the counterpart of Sn on the
            // product side.
            get { return GetProperty(UseSnProperty); }
            set { SetProperty(UseSnProperty, value); }
        }
        /// <summary>
        /// 用料Sn 静态属性
        /// </summary>
        [Label("用料Sn")]
        public static readonly Property<string> UseSnProperty = P<ProductionTrace>.Register(e => e.UseSn);

        /// <summary>
        /// 获取或设置 用料物料
        /// </summary>
        public double? UseItemId
        {
            // UseItemId is nullable, unlike ItemId, so the consumed material's item may be left
            // unset.
            get { return (double?)GetRefNullableId(UseItemIdProperty); }
            set { SetRefNullableId(UseItemIdProperty, value); }
        }
        /// <summary>
        /// 用料物料 静态属性
        /// </summary>
        [Label("用料物料")]
        public static readonly IRefIdProperty UseItemIdProperty = P<ProductionTrace>.RegisterRefId<double>(e => e.UseItemId);

        /// <summary>
        /// 获取或设置 
        /// </summary>
        public Item UseItem
        {
            // UseItem and Item both point at Item but through separate property pairs, so the
            // product item and the material item are stored independently.
            get { return GetRefEntity<Item>(UseItemProperty); }
            set { SetRefEntity(UseItemProperty, value); }
        }
        /// <summary>
        /// 用料物料 关系属性
        /// </summary>
        public static readonly RefEntityProperty<Item> UseItemProperty = P<ProductionTrace>.RegisterRef<Item>(e => e.UseItem, UseItemIdProperty);
        /// <summary>
        /// 获取或设置 用料数量
        /// </summary>
        public decimal? UseQty
        {
            // UseQty is decimal?, so a missing consumption quantity can stay null instead of being
            // stored as zero.
            get { return GetProperty(UseQtyProperty); }
            set { SetProperty(UseQtyProperty, value); }
        }
        /// <summary>
        /// 用料数量 静态属性
        /// </summary>
        [Label("用料数量")]
        public static readonly Property<decimal?> UseQtyProperty = P<ProductionTrace>.Register(e => e.UseQty);
        /// <summary>
        /// 获取或设置 用料批次
        /// </summary>
        public string UseLot
        {
            // UseLot records the lot of the consumed material as free text.
            get { return GetProperty(UseLotProperty); }
            set { SetProperty(UseLotProperty, value); }
        }
        /// <summary>
        /// 用料批次 静态属性
        /// </summary>
        [Label("用料批次")]
        public static readonly Property<string> UseLotProperty = P<ProductionTrace>.Register(e => e.UseLot);
        /// <summary>
        /// 获取或设置 用料生产批次
        /// </summary>
        public string UseProductBatch
        {
            // UseProductBatch is a separate string from UseLot, so the material's lot and its
            // production batch are kept apart.
            get { return GetProperty(UseProductBatchProperty); }
            set { SetProperty(UseProductBatchProperty, value); }
        }
        /// <summary>
        /// 用料生产批次 静态属性
        /// </summary>
        [Label("用料生产批次")]
        public static readonly Property<string> UseProductBatchProperty = P<ProductionTrace>.Register(e => e.UseProductBatch);
        /// <summary>
        /// 获取或设置 用料UDI
        /// </summary>
        public string UseUdi
        {
            // UseUdi stores the material's UDI text as given; nothing in this class parses or
            // validates it.
            get { return GetProperty(UseUdiProperty); }
            set { SetProperty(UseUdiProperty, value); }
        }
        /// <summary>
        /// 用料UDI 静态属性
        /// </summary>
        [Label("用料UDI")]
        public static readonly Property<string> UseUdiProperty = P<ProductionTrace>.Register(e => e.UseUdi);
        /// <summary>
        /// 获取或设置 用料注册证
        /// </summary>
        public string UseRegister
        {
            // UseRegister holds the material's registration certificate as plain text.
            get { return GetProperty(UseRegisterProperty); }
            set { SetProperty(UseRegisterProperty, value); }
        }
        /// <summary>
        /// 用料注册证 静态属性
        /// </summary>
        [Label("用料注册证")]
        public static readonly Property<string> UseRegisterProperty = P<ProductionTrace>.Register(e => e.UseRegister);
        /// <summary>
        /// 获取或设置 失效时间
        /// </summary>
        public string UseRegisterExpire
        {
            // UseRegisterExpire keeps the certificate expiry as a string, not a DateTime, so its
            // format depends entirely on whoever writes it.
            get { return GetProperty(UseRegisterExpireProperty); }
            set { SetProperty(UseRegisterExpireProperty, value); }
        }
        /// <summary>
        /// 失效时间 静态属性
        /// </summary>
        [Label("失效时间")]
        public static readonly Property<string> UseRegisterExpireProperty = P<ProductionTrace>.Register(e => e.UseRegisterExpire);
        /// <summary>
        /// 获取或设置 用料是否医疗器械
        /// </summary>
        public bool IsMedicalDevice
        {
            // IsMedicalDevice is a non-nullable flag describing the consumed material, per its
            // label.
            get { return GetProperty(IsMedicalDeviceProperty); }
            set { SetProperty(IsMedicalDeviceProperty, value); }
        }
        /// <summary>
        /// 用料是否医疗器械 静态属性
        /// </summary>
        [Label("用料是否医疗器械")]
        public static readonly Property<bool> IsMedicalDeviceProperty = P<ProductionTrace>.Register(e => e.IsMedicalDevice);

        /// <summary>
        /// 获取或设置 启用序列号管理
        /// </summary>
        public bool IsSnManage
        {
            // IsSnManage is a plain bool; nothing in this class ties it to whether Sn or UseSn is
            // filled.
            get { return GetProperty(IsSnManageProperty); }
            set { SetProperty(IsSnManageProperty, value); }
        }
        /// <summary>
        /// 启用序列号管理 静态属性
        /// </summary>
        [Label("启用序列号管理")]
        public static readonly Property<bool> IsSnManageProperty = P<ProductionTrace>.Register(e => e.IsSnManage);
    }
}
