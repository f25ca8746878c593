/*
 * Serializable request shapes for packing calls from an app. ApiDetailData describes one box on a
 * bill: flags for unpacking and for creating the bill and its detail, the carton, bubble, box and
 * total weights, the customer and the due date. The labels packed into that box travel as
 * ApiLabelData items. Each label names its shipping order, line, item, quantity and weight, and
 * flags whether it is new, is an outer box, or is moved from an outer box. By default every flag
 * is false, LineNo and Weight are zero and the source is APP.
 */
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class ApiDetailData
    {
        //用于分装端口拆箱使用
        /// <summary>
        /// 是否拆箱
        /// </summary>
        public bool IsUnbind { get; set; } = false;

        /// <summary>
        /// 是否需要创建单据
        /// </summary>
        public bool IsCreateBill { get; set; } = false;

        /// <summary>
        /// 是否需要创建时移动单身
        /// </summary>
        public bool IsCreateDetail { get; set; } = false;

        /// <summary>
        /// BillId and DetailId stay null unless the caller names an existing bill and detail.
        /// </summary>
        public double? BillId { get; set; } = null;

        public double? DetailId { get; set; } = null;

        public string BillNo { get; set; }

        public int LineNo { get; set; } = 0;

        public double? CartonId { get; set; }

        public string CartonCode { get; set; }

        public string CartonName { get; set; }

        /// <summary>
        /// 气泡重量
        /// </summary>
        public decimal? BubbleWeight { get; set; }

        /// <summary>
        /// 箱子重量
        /// </summary>
        public decimal? BoxWeight { get; set; }


        /// <summary>
        /// 总重量
        /// </summary>
        public decimal Weight { get; set; } = 0m;

        public double? CustomerId { get; set; }

        /// <summary>
        /// No initializer, so LabelList is null unless the caller sends a list.
        /// </summary>
        public List<ApiLabelData> LabelList { get; set; }

        public string SpecificationModel { get; set; }

        public SourceType BillSourceType { get; set; } = SourceType.APP;

        public DateTime? RequireDate { get; set; }
    }

    [Serializable]
    public class ApiLabelData
    {
        public bool IsNewLabel { get; set; } = false;
        public bool IsOutBox { get; set; } = false;

        /// <summary>
        /// 分装数据,分装模式需要传递
        /// </summary>
        public double ShippingOrderSnId { get; set; }

        public string ShippingOrderNo { get; set; }

        /// <summary>
        /// Line number as text here, while ApiDetailData.LineNo is an int.
        /// </summary>
        public string LineNo { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public string SpecificationModel { get; set; }

        public string OutBoxLabelNo { get; set; }

        public string LabelNo { get; set; }

        public decimal Qty { get; set; }

        public decimal Weight { get; set; }

        /// <summary>
        /// Not nullable, so a missing shipping order id reads as 0 rather than null.
        /// </summary>
        public double ShippingOrderId { get; set; }

        public double? CustomerId { get; set; }

        public double? PackingTypeId { get; set; }

        public double? ItemPackageRuleId { get; set; }

        public double? ReItemId { get; set; }

        //是否从外箱装箱到产品箱
        public bool IsFromOutBox { get; set; } = false;

        public DateTime? RequireDate { get; set; }
    }
}
