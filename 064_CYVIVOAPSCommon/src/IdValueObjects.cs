using System;
using CYVIVO.Domain;

namespace CYVIVO.APS.Common
{
    /// <summary>
    /// Id 与一个文本值
    /// </summary>
    [Serializable]
    public class IdStringObject
    {
        public double Id { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Id 与两个文本值（如销售单号、销售单行号）
    /// </summary>
    [Serializable]
    public class IdTwoStringObject
    {
        public double Id { get; set; }

        public string Value1 { get; set; }

        public string Value2 { get; set; }

        /// <summary>
        /// 销售单号与行号合并的编码：有行号时为“单号_行号”，否则为单号
        /// </summary>
        public string TotalSaleCode
        {
            get { return string.IsNullOrEmpty(Value2) ? Value1 : Value1 + "_" + Value2; }
        }
    }

    /// <summary>
    /// 制程工艺路线的 Id 与名称
    /// </summary>
    [Serializable]
    public class ItemProcessNameObject
    {
        public double Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// 制程工艺路线的 Id 与状态
    /// </summary>
    [Serializable]
    public class ProcessTechRouteObject
    {
        public double Id { get; set; }

        public State State { get; set; }
    }

    /// <summary>
    /// 物料的默认制程工艺路线
    /// </summary>
    [Serializable]
    public class ItemProcessObject
    {
        public double ItemId { get; set; }

        public double ProcessTechRouteId { get; set; }
    }

    /// <summary>
    /// 物料 + 扩展属性的默认制程工艺路线
    /// </summary>
    [Serializable]
    public class ItemExtPropProcessObject
    {
        public double ItemId { get; set; }

        public string ItemExtPropName { get; set; }

        public double ProcessTechRouteId { get; set; }
    }

    /// <summary>
    /// 两个 Id
    /// </summary>
    [Serializable]
    public class TwoIdObject
    {
        public double Id { get; set; }

        public double Id1 { get; set; }
    }

    /// <summary>
    /// Id 与数量
    /// </summary>
    [Serializable]
    public class IdQtyObject
    {
        public double Id { get; set; }

        public decimal Qty { get; set; }
    }

    /// <summary>
    /// 需求 Id、来源单据 Id 与数量
    /// </summary>
    [Serializable]
    public class TwoIdValueObject
    {
        public double DemandId { get; set; }

        public double SourceOrderId { get; set; }

        public decimal Qty { get; set; }
    }

    /// <summary>
    /// 制程工艺单的 Id 与制程名称
    /// </summary>
    [Serializable]
    public class ProcessTechOrderObject
    {
        public double Id { get; set; }

        public string Name { get; set; }
    }
}
