using System;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.ViewModels
{
    /// <summary>
    /// 下载接口异常图表模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(DownloadAbnormalViewModelCriteria))]
    [Label("下载接口异常查询报表")]
    public class DownloadAbnormalViewModel : Entity<string>
    {
        #region 字段

        /// <summary>
        /// 接口类型
        /// </summary>
        [Label("接口类型")]
        public static readonly Property<InterfaceType> InterfaceTypeProperty = P<DownloadAbnormalViewModel>.Register(e => e.InterfaceType);

        /// <summary>
        /// 接口类型
        /// </summary>
        public InterfaceType InterfaceType { get { return this.GetProperty(InterfaceTypeProperty); } set { this.SetProperty(InterfaceTypeProperty, value); } }

        /// <summary>
        /// 接口状态
        /// </summary>
        [Label("接口状态")]
        public static readonly Property<ProcessState> InterfaceStateProperty = P<DownloadAbnormalViewModel>.Register(e => e.InterfaceState);

        /// <summary>
        /// 接口状态
        /// </summary>
        public ProcessState InterfaceState { get { return this.GetProperty(InterfaceStateProperty); } set { this.SetProperty(InterfaceStateProperty, value); } }

        /// <summary>
        /// 接口编号
        /// </summary>
        [Label("接口编号")]
        public static readonly Property<string> InterfaceCodeProperty = P<DownloadAbnormalViewModel>.Register(e => e.InterfaceCode);

        /// <summary>
        /// 接口编号
        /// </summary>
        public string InterfaceCode { get { return this.GetProperty(InterfaceCodeProperty); } set { this.SetProperty(InterfaceCodeProperty, value); } }

        /// <summary>
        /// 失败原因
        /// </summary>
        [Label("失败原因")]
        public static readonly Property<string> FailRemarkProperty = P<DownloadAbnormalViewModel>.Register(e => e.FailRemark);

        /// <summary>
        /// 失败原因
        /// </summary>
        public string FailRemark { get { return this.GetProperty(FailRemarkProperty); } set { this.SetProperty(FailRemarkProperty, value); } }

        /// <summary>
        /// ERP单号
        /// </summary>
        [Label("ERP单号")]
        public static readonly Property<string> ErpNoProperty = P<DownloadAbnormalViewModel>.Register(e => e.ErpNo);

        /// <summary>
        /// ERP单号
        /// </summary>
        public string ErpNo { get { return this.GetProperty(ErpNoProperty); } set { this.SetProperty(ErpNoProperty, value); } }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<DownloadAbnormalViewModel>.Register(e => e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get { return this.GetProperty(LineNoProperty); } set { this.SetProperty(LineNoProperty, value); } }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<string> QtyProperty = P<DownloadAbnormalViewModel>.Register(e => e.Qty);

        /// <summary>
        /// 数量
        /// </summary>
        public string Qty { get { return this.GetProperty(QtyProperty); } set { this.SetProperty(QtyProperty, value); } }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DownloadAbnormalViewModel>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get { return this.GetProperty(ItemCodeProperty); } set { this.SetProperty(ItemCodeProperty, value); } }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DownloadAbnormalViewModel>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get { return this.GetProperty(ItemNameProperty); } set { this.SetProperty(ItemNameProperty, value); } }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DownloadAbnormalViewModel>.Register(e => e.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get { return this.GetProperty(SpecificationModelProperty); } set { this.SetProperty(SpecificationModelProperty, value); } }

        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<DownloadAbnormalViewModel>.Register(e => e.ItemManagerName);

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName { get { return this.GetProperty(ItemManagerNameProperty); } set { this.SetProperty(ItemManagerNameProperty, value); } }

        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<DownloadAbnormalViewModel>.Register(e => e.OrderType);

        /// <summary>
        /// 单据大类
        /// </summary>
        public OrderType? OrderType { get { return this.GetProperty(OrderTypeProperty); } set { this.SetProperty(OrderTypeProperty, value); } }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<DownloadAbnormalViewModel>.Register(e => e.TransactionName);

        /// <summary>
        /// 单据小类
        /// </summary>
        public string TransactionName { get { return this.GetProperty(TransactionNameProperty); } set { this.SetProperty(TransactionNameProperty, value); } }

        /// <summary>
        /// 单据小类Id
        /// </summary>
        [Label("单据小类Id")]
        public static readonly Property<double?> TransactionIdProperty = P<DownloadAbnormalViewModel>.Register(e => e.TransactionId);

        /// <summary>
        /// 单据小类Id
        /// </summary>
        public double? TransactionId { get { return this.GetProperty(TransactionIdProperty); } set { this.SetProperty(TransactionIdProperty, value); } }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<DownloadAbnormalViewModel>.Register(e => e.WarehouseCode);

        /// <summary>
        /// 仓库
        /// </summary>
        public string WarehouseCode { get { return this.GetProperty(WarehouseCodeProperty); } set { this.SetProperty(WarehouseCodeProperty, value); } }

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double?> WarehouseIdProperty = P<DownloadAbnormalViewModel>.Register(e => e.WarehouseId);

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get { return this.GetProperty(WarehouseIdProperty); } set { this.SetProperty(WarehouseIdProperty, value); } }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<DownloadAbnormalViewModel>.Register(e => e.ErpWarehouseName);

        /// <summary>
        /// ERP子库
        /// </summary>
        public string ErpWarehouseName { get { return this.GetProperty(ErpWarehouseNameProperty); } set { this.SetProperty(ErpWarehouseNameProperty, value); } }

        /// <summary>
        /// ERP子库Id
        /// </summary>
        [Label("ERP子库Id")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<DownloadAbnormalViewModel>.Register(e => e.ErpWarehouseId);

        /// <summary>
        /// ERP子库Id
        /// </summary>
        public double? ErpWarehouseId { get { return this.GetProperty(ErpWarehouseIdProperty); } set { this.SetProperty(ErpWarehouseIdProperty, value); } }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DownloadAbnormalViewModel>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get { return this.GetProperty(RemarkProperty); } set { this.SetProperty(RemarkProperty, value); } }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<DownloadAbnormalViewModel>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get { return this.GetProperty(CreateDateProperty); } set { this.SetProperty(CreateDateProperty, value); } }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<DownloadAbnormalViewModel>.Register(e => e.UpdateDate);

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate { get { return this.GetProperty(UpdateDateProperty); } set { this.SetProperty(UpdateDateProperty, value); } }
        #endregion 字段
    }
}
