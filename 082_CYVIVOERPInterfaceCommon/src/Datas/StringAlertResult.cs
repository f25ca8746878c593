/*
 * Alert result carrying one Message string, shown under the label given in its Label attribute.
 */
using System;
using CYVIVO.Common.Alert;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Datas
{
    [Serializable]
    public class StringAlertResult : AlertResultBase
    {
        [Label("推送信息")]
        public string Message { get; set; }
    }
}
