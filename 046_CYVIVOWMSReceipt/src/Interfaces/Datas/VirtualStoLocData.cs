
namespace CYVIVO.WMS.Receipt.Interfaces.Datas
{
    /// <summary>
    /// 虚拟库位
    /// </summary>
    public class VirtualStoLocData
    {

        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 虚拟仓
        /// </summary>
        public bool IsFictitious { get; set; }
    }
}
