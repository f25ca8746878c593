/*
 * Prints a warranty card for a security work order. Print checks the host code and the work order
 * id, then resolves the station's warranty printer and the warranty card template. Any missing
 * item raises a ValidationException. It then hands off to PrintBarcode, which downloads the
 * template, picks the report by template type and marks the order printed once printing completes.
 */
using static CYVIVO.AppRuntime;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.MES.WIP.Security.Prints;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.MES.Security.V2;
using System.Collections.Generic;
using System;

namespace CYVIVO.Wpf.MES.Security
{
    public static class PrintHelperWarrantyCard
    {
        public static void Print(WOSecurity wo, double stationId)
        {
            var data1 = wo.HostCodeStr;
            var woId = wo.WorkOrderId;
            if (data1.IsNullOrEmpty())
            {
                throw new ValidationException("条码不能为空".L10N());
            }

            // Only non-positive ids are rejected here. A null id gives no exception at this check.
            if (woId <= 0)
            {
                throw new ValidationException("工单不能为空".L10N());
            }

            var station = RF.GetById<Tech.Stations.Station>(stationId);
            var printerConfig = ConfigService.GetConfig(new SecurityPrinterConfigConfig(), typeof(SecurityV2ViewModel), station);
            // The printer check runs before the template lookup, so a station without a warranty
            // printer fails before the template is fetched.
            if (printerConfig == null || printerConfig.PrinterWarr.IsNullOrEmpty())
                throw new ValidationException("请先配置保修卡打印机".L10N());

            var template = AppRuntime.Service.Resolve<SecurityController>().GetWarrantyCardPrintTemplate();
            // Unlike the product certificate path, a missing template is an error here and is not
            // skipped quietly.
            if (template == null)
                throw new ValidationException("未找到可用的保修卡打印模板".L10N());

            PrintBarcode(wo, printerConfig.PrinterWarr, template);
        }

        /// <summary>
        /// 打印保修卡：BarTender 模板使用 CustomeBarTenderReport 打印，
        /// 其余按模板类型选取报表打印；打印完成后标记为已打印。
        /// </summary>
        public static void PrintBarcode(WOSecurity wo, string printer, PrintTemplate? template)
        {
            // The template is always downloaded, since this path has no local-file option. Print
            // guarantees a non-null template before calling.
            var template_file_path = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template!.Id);

            var printable = new WarrantyCardPrintable();
            var isUpdate = PrintTemplateHelper.SupplementPrintTemplate(template_file_path, printable.Separator);
            // The report is picked by the template's Type, so a BarTender type leads to the
            // CustomeBarTenderReport branch.
            var report = ReportFactory.Current.GetReportByExtension(template.Type);

            if (report is BarTenderReport)
            {
                new CustomeBarTenderReport().Print(printable, template_file_path, printer, () => new List<WOSecurity> { wo }, () =>
                {
                    // The record is fetched again by Id and then flagged and saved. A null result
                    // skips the update.
                    wo = RF.GetById<WOSecurity>(wo.Id);
                    if (wo != null)
                    {
                        wo.WasPrinted = true;
                        RepositoryFactory.Save(wo);
                    }
                });
            }
            else
            {
                report.Print(printable, template_file_path, printer, () => new List<WOSecurity> { wo }, () =>
                {
                    wo = RF.GetById<WOSecurity>(wo.Id);
                    if (wo != null)
                    {
                        wo.WasPrinted = true;
                        RepositoryFactory.Save(wo);
                    }
                });
            }
        }
    }
}
