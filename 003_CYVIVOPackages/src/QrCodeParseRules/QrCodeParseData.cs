using System;

namespace CYVIVO.Packages.QrCodeParseRules
{
    /// <summary>
    /// 二维码解析出的一个字段值
    /// </summary>
    [Serializable]
    public class QrCodeParseData
    {
        /// <summary>解析字段</summary>
        public ParseField ParseField { get; set; }

        /// <summary>二维码中该字段的值</summary>
        public string QrCodeValue { get; set; }
    }
}
