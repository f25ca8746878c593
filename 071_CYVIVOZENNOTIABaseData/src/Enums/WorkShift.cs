using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// Set the enum of WorkShift.
    /// </summary>
    public enum WorkShift
    {
        /// <summary>
        /// normal day
        /// </summary>
        [Label("白班"), Category("Normal")]
        Day = 0,

        /// <summary>
        /// normal night
        /// </summary>
        [Label("晚班"),Category("Normal")]
        Night = 1,

        /// <summary>
        /// middle shift
        /// </summary>
        [Label("中班")]
        Middle = 2,
        // 调用方的别名
        Day1 = Day, Daytime = Day, MornOrEvenShift = Day, 白 = Day, SundayOne = Day,
        Night1 = Night, NightShift = Night, 夜 = Night,
    }
}
