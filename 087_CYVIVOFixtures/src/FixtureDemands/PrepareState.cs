using CYVIVO.ObjectModel;
namespace CYVIVO.Fixtures.FixtureDemands
{
    /// <summary>
    /// Values step by five, starting from 5; code that stores or compares these states uses the
    /// numbers, not the member order.
    /// </summary>
    public enum PrepareState
    {
        /// <summary>
        /// 备货完成
        /// </summary>
        [Label("备货完成")]
        StockFinished = 5,
        /// <summary>
        /// 保养中
        /// </summary>
        [Label("保养中")]
        Maintenance = 10,
        /// <summary>
        /// 待入库
        /// </summary>
        [Label("待入库")]
        ToStorage = 15,
        /// <summary>
        /// 插单占用
        /// </summary>
        [Label("插单占用")]
        InsertOrder = 20
    }

}
