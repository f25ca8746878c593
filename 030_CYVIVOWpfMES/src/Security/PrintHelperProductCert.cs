/*
 * Prints a product certificate for a security work order. Print first checks that a qualified
 * date, a host code and a positive work order id are present. It then picks the template: a
 * locally cached manuscript template if one exists, otherwise the template from the work order's
 * UDI package rule. After that it resolves the station's certificate printer and calls
 * PrintBarcode once per copy. PrintBarcode chooses the report engine from the template extension,
 * and its completion callback marks the work order as printed.
 */
using Seagull.BarTender.Print;
using static CYVIVO.AppRuntime;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.Manuscriptfiles;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.MES.WIP.Security.Prints;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.MES.Security.V2;
using System;
using System.Collections.Generic;
using System.IO;

namespace CYVIVO.Wpf.MES.Security
{
    public static class PrintHelperProductCert
    {
        public static void Print(WOSecurity wo, double stationId)
        {
            if (!wo.QualifiedDate.HasValue)
            {
                throw new ValidationException("请维护合格证".L10N());
            }

            var data1 = wo.HostCodeStr;
            var woId = wo.WorkOrderId;
            if (data1.IsNullOrEmpty())
            {
                throw new ValidationException("条码不能为空".L10N());
            }

            // The work order id is nullable, so both null and non-positive values are rejected
            // before `.Value` is used below.
            if (woId == null || woId <= 0)
            {
                throw new ValidationException("工单不能为空".L10N());
            }

            string templateFilePath = null;
            var usedLocal = ManuscriptTemplateCache.TryGetLocalTemplate(
                woId.Value, ManuscriptType.ProductionCertificate, out var localPath);
            if (usedLocal)
                templateFilePath = localPath;

            UdiItemPackageRuleDetail uipr = null;
            // The package rule is looked up only when no local template was found, so in the local
            // case `uipr` stays null.
            if (!usedLocal)
            {
                uipr = AppRuntime.Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(woId.Value);
                // A missing rule, a missing template or a disabled template ends the call quietly
                // without printing. This happens before the printer check, so no printer error is
                // raised in that case.
                if (uipr is null || uipr.ProdCertTemplate is null || uipr.ProdCertTemplate?.State == CYVIVO.Domain.State.Disabled)
                {
                    return;
                }
            }

            var station = RF.GetById<Tech.Stations.Station>(stationId);
            var printerConfig = ConfigService.GetConfig(new SecurityPrinterConfigConfig(), typeof(SecurityV2ViewModel), station);
            if (printerConfig == null || printerConfig.PrinterProductCert.IsNullOrEmpty())
                throw new ValidationException("请先配置合格证标签打印机".L10N());

            // The copy count depends on the template source. A local template prints 1 copy.
            // Otherwise ProdCertPrintCount is used, defaulting to 1 when null. For example, a
            // count of 3 makes three PrintBarcode calls, and a count of 0 prints nothing.
            int printCount = usedLocal ? 1 : (uipr.ProdCertPrintCount ?? 1);

            for (int i = 0; i < printCount; i++)
            {
                // When a local path is passed, the template argument may be null, because
                // PrintBarcode reads the template only when the path is empty.
                PrintBarcode(wo, printerConfig.PrinterProductCert, uipr?.ProdCertTemplate, templateFilePath);
            }
        }

        public static void PrintBarcode(WOSecurity wo, string printer, PrintTemplate? template,
            string manuscriptFilePath = null)
        {
            var usingLocal = manuscriptFilePath.IsNotEmpty();
            // A local manuscript path is used as-is. Otherwise the template is downloaded by its
            // Id, which requires a non-null template.
            var template_file_path = usingLocal ? manuscriptFilePath! : AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template!.Id);

            var printable = new ProductCertPrintable();
            var isUpdate = PrintTemplateHelper.SupplementPrintTemplate(template_file_path, printable.Separator);
            // The report type comes from the file extension for local files and from
            // `template.Type` for downloaded ones, and `GetReportByExtension` selects the report
            // from it.
            var templateExtension = usingLocal ? Path.GetExtension(template_file_path) : template!.Type;
            var report = ReportFactory.Current.GetReportByExtension(templateExtension);

            if (report is BarTenderReport)
            {
                // BarTender templates go through CustomeBarTenderReport rather than the factory's
                // report instance. Both branches pass the same single-item data source and the
                // same completion callback.
                new CustomeBarTenderReport().Print(printable, template_file_path, printer, () => new List<WOSecurity> { wo }, () =>
                {
                    // The callback fetches the record again by Id before setting WasPrinted and
                    // saving. If nothing comes back, the flag is skipped.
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
