using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Elec.Core.Fixtures
{
    /// <summary>
    /// 治具类型
    /// </summary>
    [Label("治具类型")]
    public enum FixtureType
    {
        /// <summary>
        /// 钢网
        /// </summary>
        [Label("钢网")]
        SteelNet = 5,

        /// <summary>
        /// 刮刀
        /// </summary>
        [Label("刮刀")]
        DrawKnife = 10,

        /// <summary>
        /// Feeder
        /// </summary>
        [Label("Feeder")]
        Feeder = 15,

        /// <summary>
        /// SMT载具
        /// </summary>
        [Label("SMT载具")]
        SmtVehicle = 20,

        /// <summary>
        /// DIP载具
        /// </summary>
        [Label("DIP载具")]
        DipVehicle = 25,

        /// <summary>
        /// 装配载具
        /// </summary>
        [Label("装配载具")]
        AssemblyVehicle = 30,

        /// <summary>
        /// 维修治具
        /// </summary>
        [Label("维修治具")]
        RepairFixture = 35,

        /// <summary>
        /// 测试治具
        /// </summary>
        [Label("测试治具")]
        TestFixture = 40,

        /// <summary>
        /// PCBA套板
        /// </summary>
        [Label("PCBA套板")]
        PcbaPlate = 45,
    }
}
