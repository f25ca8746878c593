using System;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 关键字模糊查询数据
    /// </summary>
    public class MoveAutoData
    {
        /// <summary>
        ///编码(卡板=LPN,库存=LOT)
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 0=卡板  1=库存
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Location and item of the match, shown beside the code.
        /// </summary>
        public string LocCode { get; set; }

        public string ItemCode { get; set; }

        /// <summary>
        /// 库存关键字时显示该值
        /// </summary>
        public string Lpn { get; set; }

    }
}
