using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using System.Collections.Generic;

namespace CYVIVO.Invertory.Strategy
{
    /// <summary>
    /// 上架参数
    /// </summary>
    public class OnShelvesParam
    {
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 是否单一库存
        /// </summary>
        public bool IsSingleOnhand { get; set; } = true;

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务单号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType? OrderType { get; set; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public Transaction Transaction { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public Customer Shipper { get; set; }

        /// <summary>
        /// 来源库位Id
        /// </summary>
        public double? FromLocationId { get; set; }

        /// <summary>
        /// 来源批组
        /// </summary>
        public Lot FromLot { get; set; }

        /// <summary>
        /// The getter never returns null or empty: an unset, null or empty value reads back as "*",
        /// so JSON output and rule matching see "*" rather than a missing barcode.
        /// </summary>
        private string lpn;
        /// <summary>
        /// Lpn 条码
        /// </summary>
        public string Lpn { get { return lpn.IsNullOrEmpty() ? "*" : lpn; } set { lpn = value; } }

        /// <summary>
        /// Qty 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Weight 重量
        /// </summary>
        public decimal? Weight { get; set; }

        /// <summary>
        /// Length 长度
        /// </summary>
        public decimal? Length { get; set; }

        /// <summary>
        /// Width 宽度
        /// </summary>
        public decimal? Width { get; set; }

        /// <summary>
        /// Height 高度
        /// </summary>
        public decimal? Height { get; set; }

        /// <summary>
        /// 物料包装规则
        /// </summary>
        public CYVIVO.Packages.ItemPackageRule ItemPackageRule { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public ItemExtViewData ItemExtViewData { get; set; }

        /// <summary>
        /// 物料存储模型控制
        /// </summary>
        public ItemIOLimit ItemIOLimit { get; set; }

        /// <summary>
        /// 来源批组允许出库地址
        /// </summary>
        public string FromAddr { get; set; }


        /// <summary>
        /// Set alongside FromAddr; this class only carries it and applies no rule to it.
        /// </summary>
        public string RouteFromAddr { get; set; }

        /// <summary>
        /// 是否锁定库位
        /// </summary>
        public bool IsLockLoc { get; set; } = true;

        /// <summary>
        /// 是否记录日志
        /// </summary>
        public bool IsLog { get; set; } = true;



        /// <summary>
        /// 排除输出的库位列表
        /// </summary>
        public List<double> ExcludeLocIds { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// Defaults on construction: IsSingleOnhand, IsLockLoc and IsLog start true, ExcludeLocIds
        /// starts null and means nothing is excluded.
        /// </summary>
        public OnShelvesParam() { }
    }
}
