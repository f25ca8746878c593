using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 储存湿度类型
    /// </summary>
    public enum HumidityType
    {
        /// <summary>
        /// 湿度（相对湿度 RH%）
        /// </summary>
        [Label("湿度")]
        湿度 = 0,
    }

    /// <summary>
    /// 储存温度类型
    /// </summary>
    public enum TemperatureType
    {
        /// <summary>
        /// 温度（℃）
        /// </summary>
        [Label("温度")]
        温度 = 0,
    }
}
