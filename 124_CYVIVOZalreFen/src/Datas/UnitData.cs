using System;

namespace CYVIVO.ZalreFen.Datas
{
    /// <summary>
    /// 存储单位数据
    /// </summary>
    [Serializable]
    public class UnitData
    {

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 精度
        /// </summary>
        public int? Precision { get; set; }

        /// <summary>
        /// Time of the last change. Units carry no Id, so Code identifies them.
        /// </summary>
        public DateTime UpdateDate { get; set; }


    }
}
