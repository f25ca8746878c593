using CYVIVO.Domain;
using CYVIVO.Common;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{

    /// <summary>
    /// 工折功能子项
    /// </summary>
    public class BackNoteWork
    {
        /// <summary>
        /// 工序工艺路线编码
        /// </summary>
        public string Code { get; set; }


        /// <summary>
        /// 单号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie { get; set; }
    }
}
