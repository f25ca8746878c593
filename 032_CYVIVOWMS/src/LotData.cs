using System.Collections.Generic;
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
    public class LotData : LotDataBase
    {
        /// <summary>
        ///批号属性输入控制
        ///
        /// </summary>
        public List<InputType> IsVisibleLotList { get; set; } = new List<InputType>();

        /// <summary>
        ///lot值
        ///
        /// </summary>
        public List<string> LotTextList { get; set; } = new List<string>();

        /// <summary>
        /// lot属性类型
        /// </summary>
        public List<int> DataTypeList { get; set; } = new List<int>();

    }
}
