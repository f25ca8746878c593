/*
 * Defines the finished goods storage bill, mapped to PI_IN_STORAGE_BILL. ProductStorageController
 * creates one bill per work order for each storage action. The bill number is built from the work
 * order number, and the product code, name and model are copied onto it. The WMS receipt number is
 * written into AsnNo later, once WMS reports back.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ProductIntfc.ProductStorages
{
    /// <summary>
    /// 成品入库单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("成品入库单")]
    public class InStorageBill : DataEntity
    {
        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<InStorageBill>.Register(e => e.No);
        /// <summary>
        /// Work order number plus a three-digit sequence, for example WO001-003 for the third bill
        /// of WO001.
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<InStorageBill>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// Plain work order number, not a reference id; CreateInStorageBill counts existing bills
        /// by this value to pick the next sequence.
        /// </summary>
        public string WorkOrderNo
        {
            get { return this.GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InStorageBill>.Register(e => e.ItemCode);
        /// <summary>
        /// Copied from the work order's product when the bill is created and not changed
        /// afterwards; it is null when the work order has no product.
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InStorageBill>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<InStorageBill>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// WMS 收货单号（WMS 按入库单建收货单后回写）
        /// </summary>
        [Label("收货单号")]
        public static readonly Property<string> AsnNoProperty = P<InStorageBill>.Register(e => e.AsnNo);
        /// <summary>
        /// Empty until UpdateFromWMSAsn finds a receipt whose RequireId equals this bill's Id.
        /// </summary>
        public string AsnNo
        {
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }
    }

    /// <summary>
    /// 成品入库单配置
    /// </summary>
    internal class InStorageBillConfig : EntityConfig<InStorageBill>
    {
        protected override void ConfigMeta()
        {
            // Every registered property becomes a column of PI_IN_STORAGE_BILL.
            Meta.MapTable("PI_IN_STORAGE_BILL").MapAllProperties();
        }
    }
}
