using CYVIVO.ObjectModel;

namespace CYVIVO.Common.CollectBarcodeConverters
{
    /// <summary>
    ///   采集条码的格式转换方式（见采集条码格式转换配置的说明）。
    /// </summary>
    public enum BarcodeFormat
    {
        /// <summary>
        ///   不转换。
        /// </summary>
        [Label("不转换")] None = 0,
        /// <summary>
        ///   转换成大写。
        /// </summary>
        [Label("大写")] Upper = 1,
        /// <summary>
        ///   转换成小写。
        /// </summary>
        [Label("小写")] Lower = 2,
        /// <summary>
        ///   正则表达式截取（组名 code）。
        /// </summary>
        [Label("正则表达式")] Regex = 3
    }
}
