using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Electronics
{
    /// <summary>
    /// 静电敏感等级类型
    /// </summary>
    [Label("静电敏感等级类型")]
    public enum ElecSenGradeType
        {
            /// <summary>
            /// HBM250虚拟
            /// </summary>
            [Label("人体模式（HBM），0，<250v")]
            HBM250 = 0,

            /// <summary>
            /// HBM500虚拟
            /// </summary>
            [Label("人体模式（HBM），1A，250v-500v")]
            HBM500 = 1,

            /// <summary>
            /// HBM1000虚拟
            /// </summary>
            [Label("人体模式（HBM），1B，500v-1000v")]
            HBM1000 = 2,

            /// <summary>
            /// HBM2000虚拟
            /// </summary>
            [Label("人体模式（HBM），1C，1000v-2000v")]
            HBM2000 = 3,

            /// <summary>
            /// HBM4000虚拟
            /// </summary>
            [Label("人体模式（HBM），2，2000v-4000v")]
            HBM4000 = 4,

            /// <summary>
            /// HBM8000虚拟
            /// </summary>
            [Label("人体模式（HBM），2A，4000v-8000v")]
            HBM8000 = 5,

            /// <summary>
            /// HBMMax虚拟
            /// </summary>
            [Label("人体模式（HBM），2B，>8000v")]
            HBMMax = 6,

            /// <summary>
            /// MM25虚拟
            /// </summary>
            [Label("机械模式（MM），M0，<25v")]
            MM25 = 7,

            /// <summary>
            /// MM100虚拟
            /// </summary>
            [Label("机械模式（MM），M1，25v-100v")]
            MM100 = 8,

            /// <summary>
            /// MW200虚拟
            /// </summary>
            [Label("机械模式（MM），M2，100v-200v")]
            MM200 = 9,

            /// <summary>
            /// MW400虚拟
            /// </summary>
            [Label("机械模式（MM），M3，200v-400v")]
            MM400 = 10,

            /// <summary>
            /// MW800虚拟
            /// </summary>
            [Label("机械模式（MM），M4，400v-800v")]
            MM800 = 11,

            /// <summary>
            /// MWMax虚拟
            /// </summary>
            [Label("机械模式（MM），M5，>800v")]
            MMMax = 12,

            /// <summary>
            /// CDM125虚拟
            /// </summary>
            [Label("带电模式（CDM)，C0，<125v")]
            CDM125 = 13,

            /// <summary>
            /// CDM250虚拟
            /// </summary>
            [Label("带电模式（CDM)，C1，125v-250v")]
            CDM250 = 14,

            /// <summary>
            /// CDM500虚拟
            /// </summary>
            [Label("带电模式（CDM)，C2，250v-500v")]
            CDM500 = 15,

            /// <summary>
            /// CDM1000虚拟
            /// </summary>
            [Label("带电模式（CDM)，C3，500v-1000v")]
            CDM1000 = 16,

            /// <summary>
            /// CDM2000虚拟
            /// </summary>
            [Label("带电模式（CDM)，C4，1000v-2000v")]
            CDM2000 = 17,

            /// <summary>
            /// CDMMax虚拟
            /// </summary>
            [Label("带电模式（CDM)，C5，>2000v")]
            CDMMax = 18,
        }
}
