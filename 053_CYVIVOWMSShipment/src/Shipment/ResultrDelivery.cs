using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.CSM;
using CYVIVO.CSM.BaseSettings;
using CYVIVO.CSM.Common;
using CYVIVO.CSM.Datas;
using CYVIVO.CSM.SettingItems.Data;
using CYVIVO.CSM.SettingItems.Table;
using CYVIVO.CSM.SettingItems.Pages;
using CYVIVO.CSM.SettingItems.Models;
using CYVIVO.CSM.SettingItems.Enum;
using CYVIVO.CSM.SettingItems.ViewModels;
using CYVIVO.CSM.Tables;
using CYVIVO.Core.BaseDatas;
using CYVIVO.Core.Configurations;
using CYVIVO.Core.CostCenters;
using CYVIVO.Core.DataBackups;
using CYVIVO.Core.DataMigratings;
using CYVIVO.Core.Datas;
using CYVIVO.Core.Events;
using CYVIVO.Core.Excels;
using CYVIVO.Core.ExtProperties;
using CYVIVO.Core.Extensions;
using CYVIVO.Core.Files;
using CYVIVO.Core.Items;
using CYVIVO.Core.Messages;
using CYVIVO.Core.OrderMarkups;
using CYVIVO.Core.Organizations;
using CYVIVO.Core.Ordinals;
using CYVIVO.Core.Partners;
using CYVIVO.Core.PriceListParts;
using CYVIVO.Core.Printings;
using CYVIVO.Core.ReportTemplates;
using CYVIVO.Core.Reports;
using CYVIVO.Core.SerialNumbers;
using CYVIVO.Core.TestManages;
using CYVIVO.Core.Tex.Datas;
using CYVIVO.Core.TextTemplates;
using CYVIVO.Core.Uoms;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.PDA.Base.Common;
using CYVIVO.PDA.Base.Datas;
using CYVIVO.Resources;
using CYVIVO.Tech.Config;
using CYVIVO.Tech.Config.ViewModels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inbound;
using CYVIVO.WMS.Location;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.WMS.Basedata;
using CYVIVO.Packages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.WMS.InvReservations;


namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 返写接口需要数据
    /// </summary>
    [Serializable]
    public class ResultrDelivery
    {
        /// <summary>
        /// 出货单行ID
        /// </summary>
        public double InspectionDetailId { get; set; }
        /// <summary>
        /// 小标签条码
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// 出货数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 序列号列表
        /// </summary>
        public List<ResultrDeliverySon> SonDatas { get; set; }
    }

    /// <summary>
    /// 返写明细
    /// </summary>
    [Serializable]
    public class ResultrDeliverySon
    {
        /// <summary>
        /// 小标签ID
        /// </summary>
        public double PackingLabelSnId { get; set; }
        /// <summary>
        /// 小标签条码
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// 出货数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
    }
}
