using System;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS;


namespace CYVIVO.WMS
{
    /// <summary>
    /// 批号属性数据
    /// </summary>
    public class LotDataBase
    {

        /// <summary>
        /// 批号（LOT） 
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        ///日期属性
        ///如果设置了,才会在收货时，提示人工输入
        /// </summary>
        public DateTime? LotAtt01 { get; set; }

        /// <summary>
        ///日期属性02
        ///如果设置了,才会在收货时，提示人工输入
        /// </summary>
        public DateTime? LotAtt02 { get; set; }

        /// <summary>
        ///日期属性03
        ///如果设置了,才会在收货时，提示人工输入
        /// </summary>
        public DateTime? LotAtt03 { get; set; }

        /// <summary>
        /// 文本属性04
        /// </summary> 
        public string LotAtt04 { get; set; }

        /// <summary>
        /// 数值属性05
        /// </summary>
        public decimal? LotAtt05 { get; set; }

        /// <summary>
        /// 文本属性06
        /// </summary>
        public string LotAtt06 { get; set; }

        /// <summary>
        /// 文本属性07
        /// </summary>
        public string LotAtt07 { get; set; }

        /// <summary>
        /// 文本属性08
        /// </summary>
        public string LotAtt08 { get; set; }

        /// <summary>
        /// 文本属性09
        /// </summary>
        public string LotAtt09 { get; set; }

        /// <summary>
        /// 文本属性10
        /// </summary>
        public string LotAtt10 { get; set; }

        /// <summary>
        /// 文本属性11
        /// </summary>
        public string LotAtt11 { get; set; }

        /// <summary>
        /// 日期属性12
        /// </summary>
        public DateTime? LotAtt12 { get; set; }
    }
}
