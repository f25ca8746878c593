/*
 * Prints a BarTender label. The template path and printer are checked first. The PrintBlueman
 * setting for WOSecurity is read, and the data rows plus that flag are written to a CSV file. The
 * print then runs on the main thread, followed by the completion callback.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.Securitys.Configs;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Util;
using CYVIVO.Wpf.Common.Prints;
using System;
using System.Collections.Generic;

namespace CYVIVO.Wpf.MES.Security
{
    /// <summary>
    /// 客制的BarTender打印服务类，主要为了控制打印格式，否则传字符串会被识别成数字，导致打印的编号
    /// 不满足要求，否则导致打印失败
    /// </summary>
    public class CustomeBarTenderReport : BarTenderReport
    {
        public override void Print(IPrintable printable, string filePath, string printerName, Func<IEnumerable<object>> datas, Action completeCallBack, short copies = 1)
        {
            // Both checks run before the config is read or any CSV file is generated.
            this.ValidateFilePath(filePath);
            this.ValidatePrinter(printerName);

            PrintBluemanConfigValue config =
                    ConfigService.GetConfig(new PrintBluemanConfig(), typeof(WOSecurity));


            // The datas delegate is invoked here, once. The options callback adds a PrintBlueman
            // entry as the literal text "True" or "False", not a boolean.
            string dataPath = BarTenderLabelHelper.GenerationCsvFile(printable, datas(), opt =>
            {
                opt.Add("PrintBlueman", config.PrintBlueman ? "True" : "False");
             });

            // The print and the callback run together on the main thread, so the callback fires
            // only after PrintByBarTender returns. A null callback is skipped.
            ClientRuntime.MainThread.InvokeIfRequired(() =>
            {
                PrintTemplateHelper.PrintByBarTender(filePath, dataPath, printerName);
                completeCallBack?.Invoke();
            });
        }
    }
}
