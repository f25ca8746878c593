/*
 * Prints outer-package and base labels for a WOSecurity record, with one static class per label
 * kind that both follow the same path. Print checks the barcode and work order. It then takes a
 * locally cached manuscript template for the work order if one exists, and otherwise the package
 * rule template. It reads the station's printer setting and calls PrintBarcode the required number
 * of times. PrintBarcode resolves the template file, picks a report by file extension and prints.
 * The second callback it passes reloads the record and saves WasPrinted = true.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES;
using CYVIVO.MES.Manuscriptfiles;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.MES.WIP.Security.Prints;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Tech.Stations;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.MES.Security.V2;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace CYVIVO.Wpf.MES.Security
{
    /// <summary>
    /// Outer-package label printing, keyed to ManuscriptType.外包装箱体, the package rule's
    /// BoxPrintTemplate and BoxPrintCount, and the PrinterOutside setting.
    /// </summary>
    public static class PrintHelperOutPackage
    {
        /// <summary>
        /// 打印外包装标签
        /// </summary>
        public static void Print(WOSecurity wo, double stationId)
        {
            var hostCode = wo.HostCodeStr;
            var woId = wo.WorkOrderId;
            // Both checks run before any template or printer lookup, so a record with an empty
            // HostCodeStr or no work order throws even when nothing would be printed.
            if (hostCode.IsNullOrEmpty())
            {
                throw new ValidationException("条码不能为空".L10N());
            }
            // HasValue is tested first, so the lifted comparison only ever sees a real id and
            // woId.Value below cannot fail.
            if (!woId.HasValue || woId <= 0)
            {
                throw new ValidationException("工单不能为空".L10N());
            }

            // ==================== 稿件固定打印逻辑 ====================
            // 1. 先检查工单 BOM 上是否关联了外包装箱体稿件 -> 使用该稿件模板
            // 2. 否则初始化型号包装规则模板 (原逻辑)
            string manuscriptOutBoxPath = null;
            string localPath;
            // When a cached manuscript exists, its local file becomes the template and the package
            // rule is never queried.
            bool hasManuscriptOutBox = ManuscriptTemplateCache.TryGetLocalTemplate(woId.Value, ManuscriptType.外包装箱体, out localPath);
            if (hasManuscriptOutBox)
                manuscriptOutBoxPath = localPath;

            // 原逻辑获取包装规则详情
            UdiItemPackageRuleDetail detail = null;
            // A missing rule, a missing BoxPrintTemplate or a disabled template returns silently.
            // Because this comes before the printer check, an unconfigured printer is only
            // reported when there is something to print.
            if (!hasManuscriptOutBox)
            {
                detail = AppRuntime.Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(woId.Value);
                if (detail == null || detail.BoxPrintTemplate == null) return;
                if (detail.BoxPrintTemplate == null || detail.BoxPrintTemplate.State == State.Disable) return;
            }

            // ==================== 稿件固定打印逻辑结束 ====================

            var station = RF.GetById<Station>(stationId);
            // The printer setting is scoped to the station and looked up with
            // SecurityPrinterConfigConfig under the SecurityV2ViewModel type.
            var outPrinterConfig = ConfigService.GetConfig<SecurityPrinterConfigConfigValue, Station>(new SecurityPrinterConfigConfig(), typeof(SecurityV2ViewModel), station);
            if (outPrinterConfig == null || outPrinterConfig.PrinterOutside.IsNullOrEmpty()) throw new ValidationException("请先配置外包装标签打印机".L10N());

            // The manuscript path always prints once; otherwise BoxPrintCount is used, and a null
            // count means 1. For example, a count of 3 makes three PrintBarcode calls, each
            // fetching the template again, while 0 prints nothing.
            var printCount = hasManuscriptOutBox ? 1 : (detail.BoxPrintCount ?? 1);
            for (int i = 0; i < printCount; i++)
            {
                // On the manuscript path detail is null, so the template argument is null and
                // PrintBarcode relies on the non-empty path to avoid reading it.
                PrintBarcode(wo, outPrinterConfig.PrinterOutside, detail?.BoxPrintTemplate, manuscriptOutBoxPath);
            }
        }

        /// <summary>
        /// 打印外包装标签
        /// </summary>
        /// <param name="manuscriptFilePath">稿件模板本地文件路径，非空时优先使用；为空则从数据库下载</param>
        public static void PrintBarcode(WOSecurity wo, string printer, PrintTemplate template, string manuscriptFilePath = null)
        {
            // A non-empty manuscript path takes precedence; otherwise template must be non-null,
            // because its Id and Type are both read.
            var useManuscript = manuscriptFilePath.IsNotEmpty();

            // 如果是稿件文件，直接使用磁盘文件路径；否则从数据库下载打印模板
            var tmpFilePath = useManuscript
                ? manuscriptFilePath
                : AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template.Id);

            var printable = new OutsidePrintable();

            // The template file is adjusted using the printable's Separator before any report
            // opens it.
            var useTrim = PrintTemplateHelper.SupplementPrintTemplate(tmpFilePath, printable.Separator);

            // Manuscript files are matched by their file extension, which Path.GetExtension
            // returns with its leading dot, while database templates use the stored template.Type.
            var extension = useManuscript ? Path.GetExtension(tmpFilePath) : template.Type;
            var report = ReportFactory.Current.GetReportByExtension(extension);
            // BarTender templates are printed through CustomeBarTenderReport instead of the
            // factory's instance. Both branches pass identical callbacks.
            if (report is BarTenderReport)
            {
                var customeReport = new CustomeBarTenderReport();
                customeReport.Print(printable, tmpFilePath, printer, new Func<IEnumerable<object>>(() =>
                    {
                        // The data callback returns a one-element list, so the report binds
                        // exactly this record.
                        return new List<WOSecurity>() { wo };
                    }), new Action(() =>
                    {
                        // This reloads the record by Id and reassigns the captured wo, so the data
                        // callback sees the reloaded instance from then on. If the record no
                        // longer exists, nothing is saved.
                        wo = RF.GetById<WOSecurity>(wo.Id);
                        if (wo != null)
                        {
                            wo.WasPrinted = true;
                            RepositoryFactory.Save(wo);
                        }
                    }));
            }
            else
            {
                report.Print(printable, tmpFilePath, printer, new Func<IEnumerable<object>>(() =>
                    {
                        return new List<WOSecurity>() { wo };
                    }), new Action(() =>
                    {
                        wo = RF.GetById<WOSecurity>(wo.Id);
                        if (wo != null)
                        {
                            wo.WasPrinted = true;
                            RepositoryFactory.Save(wo);
                        }
                    }));
            }
        }
    }

    /// <summary>
    /// Base label counterpart, using ManuscriptType.底座, the rule's PrintTemplate and
    /// BottomPrintCount, the PrinterBottom setting and BottomPrintable. It also writes a debug
    /// trace naming the barcode when it skips.
    /// </summary>
    public static class PrintHelperBottom
    {
        /// <summary>
        /// 打印底座标签
        /// </summary>
        public static void Print(WOSecurity wo, double stationId)
        {
            var hostCode = wo.HostCodeStr;
            var woId = wo.WorkOrderId;
            if (hostCode.IsNullOrEmpty())
            {
                throw new ValidationException("条码不能为空".L10N());
            }
            if (!woId.HasValue || woId <= 0)
            {
                throw new ValidationException("工单不能为空".L10N());
            }

            // ==================== 稿件固定打印逻辑 ====================
            // 1. 先检查工单 BOM 上是否关联了底座稿件 -> 使用该稿件模板
            // 2. 否则初始化型号包装规则模板 (原逻辑)
            string manuscriptFilePath = null;
            string localPath;
            bool hasManuscript = ManuscriptTemplateCache.TryGetLocalTemplate(woId.Value, ManuscriptType.底座, out localPath);
            if (hasManuscript)
                manuscriptFilePath = localPath;

            // 原逻辑获取包装规则详情
            UdiItemPackageRuleDetail detail = null;
            if (!hasManuscript)
            {
                detail = AppRuntime.Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(woId.Value);
                if (detail == null || detail.PrintTemplate == null)
                {
                    // Debug.WriteLine only emits in builds with DEBUG defined, so in other builds
                    // the skip is silent.
                    System.Diagnostics.Debug.WriteLine($"[底座标签] 跳过：未配置打印模板 {hostCode}");
                    return;
                }
                if (detail.PrintTemplate == null || detail.PrintTemplate.State == State.Disable)
                {
                    System.Diagnostics.Debug.WriteLine($"[底座标签] 跳过：打印模板已禁用 {hostCode}");
                    return;
                }
            }

            // ==================== 稿件固定打印逻辑结束 ====================

            var station = RF.GetById<Station>(stationId);
            var outPrinterConfig = ConfigService.GetConfig<SecurityPrinterConfigConfigValue, Station>(new SecurityPrinterConfigConfig(), typeof(SecurityV2ViewModel), station);
            if (outPrinterConfig == null || outPrinterConfig.PrinterBottom.IsNullOrEmpty()) throw new ValidationException("请先配置底座标签打印机".L10N());

            // For example, BottomPrintCount = 2 on the rule path prints two base labels, and a
            // null count prints one.
            var printCount = hasManuscript ? 1 : (detail.BottomPrintCount ?? 1);
            for (int i = 0; i < printCount; i++)
            {
                PrintBarcode(wo, outPrinterConfig.PrinterBottom, detail?.PrintTemplate, manuscriptFilePath);
            }
        }

        /// <summary>
        /// Same flow as the outer-package PrintBarcode, except that the template is adjusted with
        /// BottomPrintable's Separator.
        /// </summary>
        public static void PrintBarcode(WOSecurity wo, string printer, PrintTemplate template, string manuscriptFilePath = null)
        {
            var useManuscript = manuscriptFilePath.IsNotEmpty();

            // 如果是稿件文件，直接使用磁盘文件路径；否则从数据库下载打印模板
            var tmpFilePath = useManuscript
                ? manuscriptFilePath
                : AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template.Id);

            var printable = new BottomPrintable();

            var useTrim = PrintTemplateHelper.SupplementPrintTemplate(tmpFilePath, printable.Separator);

            var extension = useManuscript ? Path.GetExtension(tmpFilePath) : template.Type;
            var report = ReportFactory.Current.GetReportByExtension(extension);
            if (report is BarTenderReport)
            {
                var customeReport = new CustomeBarTenderReport();
                customeReport.Print(printable, tmpFilePath, printer, new Func<IEnumerable<object>>(() =>
                    {
                        return new List<WOSecurity>() { wo };
                    }), new Action(() =>
                    {
                        // 重新查询，避免多线程下"结果计算结束之前调用IQuery对象"错误
                        wo = RF.GetById<WOSecurity>(wo.Id);
                        if (wo != null)
                        {
                            wo.WasPrinted = true;
                            RepositoryFactory.Save(wo);
                        }
                    }));
            }
            else
            {
                report.Print(printable, tmpFilePath, printer, new Func<IEnumerable<object>>(() =>
                    {
                        return new List<WOSecurity>() { wo };
                    }), new Action(() =>
                    {
                        // 重新查询，避免多线程下"结果计算结束之前调用IQuery对象"错误
                        wo = RF.GetById<WOSecurity>(wo.Id);
                        if (wo != null)
                        {
                            wo.WasPrinted = true;
                            RepositoryFactory.Save(wo);
                        }
                    }));
            }
        }
    }
}
