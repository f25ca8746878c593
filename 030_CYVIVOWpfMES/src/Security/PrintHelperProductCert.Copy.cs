/*
 * Prints the production certificate label for a work order security record at a station. Print
 * validates the record and prefers the BOM manuscript template from ManuscriptTemplateCache,
 * falling back to the certificate template of the package rule. It then reads the station's
 * printer config and calls PrintBarcode once per copy. PrintBarcode resolves the template file,
 * lets PrintTemplateHelper patch it and picks a report engine by extension. After printing, it
 * reloads the record by its host code and marks it printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.Manuscriptfiles;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.MES.WIP.Security.Prints;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Packages;
using CYVIVO.Tech.Stations;
using CYVIVO.Wpf.Common.Prints;

namespace CYVIVO.Wpf.MES.Security;

public static class PrintHelperProductCert
{
    /// <summary> 打印合格证 </summary>
    /// <param name="wo"> 工单安全 </param>
    /// <param name="stationId"> 站点Id </param>
    public static void Print(WOSecurity wo, double stationId)
    {
        if (wo.QualifiedDate == null) throw new ValidationException("请维护合格证".L10N());
        var barcode = wo.HostCodeStr;
        if (barcode.IsNullOrEmpty())
        {
            throw new ValidationException("条码不能为空".L10N());
        }
        var workOrderId = wo.WorkOrderId;
        if (workOrderId == null || workOrderId <= 0)
        {
            throw new ValidationException("工单不能为空".L10N());
        }

        string localFilePath = null;
        // A true result means a local file is ready and false means the BOM has no certificate
        // manuscript; an address that hasn't been downloaded yet throws instead.
        var templateHandle = ManuscriptTemplateCache.TryGetLocalTemplate(workOrderId.Value, ManuscriptType.ProductionCertificate, out var localPath);
        if (templateHandle)
            localFilePath = localPath;

        UdiItemPackageRuleDetail detail = null;
        if (!templateHandle)
        {
            detail = AppRuntime.Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(workOrderId.Value);
            // With neither a manuscript nor a valid package template, nothing is printed and no
            // error is raised.
            if (detail?.ProdCertTemplate == null || detail.ProdCertTemplate.State == State.Invalid) return;
        }
        var station = Domain.RF.GetById<Station>(stationId);
        var config = ConfigService.GetConfig<SecurityPrinterConfigConfigValue, Station>(new SecurityPrinterConfigConfig(), typeof(SecurityViewModel), station);
        if (config == null || config.PrinterProductCert.IsNullOrEmpty()) throw new ValidationException("请先配置合格证标签打印机".L10N());
        // A manuscript template prints one copy; otherwise the package rule's count applies,
        // defaulting to 1 when unset.
        var count = templateHandle ? 1 : (detail.ProdCertPrintCount ?? 1);

        for (int i = 0; i < count; i++)
            PrintBarcode(wo, config.PrinterProductCert, detail?.ProdCertTemplate, localFilePath);
    }

    /// <summary>
    /// 打印合格证条码
    /// 使用BarTender 打印插件
    /// </summary>
    /// <param name="wo"> 工单安全 </param>
    public static void PrintBarcode(WOSecurity wo, string printer, PrintTemplate template, string manuscriptFilePath = null)
    {
        var localTemplate = manuscriptFilePath.IsNotEmpty();
        // template is dereferenced only when no local path is given, so callers passing a null
        // template must supply a path.
        var filePath = localTemplate ? manuscriptFilePath : AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template.Id);//下载打印模板

        //补充模板打印字段
        var printable = new ProductCertPrintable();
        var isSupplement = PrintTemplateHelper.SupplementPrintTemplate(filePath, printable.Separator);
        // The local path's extension includes its dot, e.g. ".btw", while the downloaded branch
        // uses the template's Type value.
        var fileExt = localTemplate ? Path.GetExtension(filePath) : template.Type;

        IReport reportTemplate = ReportFactory.Current.GetReportByExtension(fileExt);
        if (reportTemplate is BarTenderReport)//Bartender打印报表
        {
            new CustomeBarTenderReport().Print(printable
                , filePath
                , printer,
                () => new List<object> { wo },
                () =>
                {
                    // Reloads the record by host code so the printed flag is saved on current
                    // data; this also replaces the captured wo variable with the reloaded record.
                    wo = AppRuntime.Service.Resolve<WOSecurityController>().GetByHostCodeStr(wo.HostCodeStr, false);
                    if (wo != null)
                    {
                        wo.WasPrinted = true;
                        RepositoryFactory.Save(wo);
                    }
                }
                , 1);
        }
        else//其他报表
        {
            // Same call shape as the BarTender branch, but through the generic report returned for
            // the extension.
            reportTemplate.Print(printable
                , filePath
                , printer,
                () => new List<object> { wo },
                () =>
                {
                    wo = AppRuntime.Service.Resolve<WOSecurityController>().GetByHostCodeStr(wo.HostCodeStr, false);
                    if (wo != null)
                    {
                        wo.WasPrinted = true;
                        RepositoryFactory.Save(wo);
                    }
                }
                , 1);
        }
    }

}
