/*
 * Serializable request telling a packing call how to box, by Type code, with optional carton, bill
 * detail and bill ids.
 */
using System;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class ApiIntoDetailData
    {
        /// <summary>
        /// 装箱方式类型
        /// <para>0、新建箱子</para>
        /// <para>1、往旧箱子中写入</para>
        /// <para>2、表唛装箱</para>
        /// </summary>
        public int Type { get; set; }

        public double? CartonId { get; set; }

        public double? DetailId { get; set; }

        public double? BillId { get; set; }
    }
}
