using CYVIVO.AppServices;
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
    /// 稿件模板本地磁盘缓存
    /// 缓存路径: %TEMP%/CYVIVO_ManuscriptTemplate/{存储路径哈希}_{版本}_{文件名}
    /// </summary>
    public static class ManuscriptTemplateCache
    {
        /// <summary>
        /// 本地缓存目录路径
        /// </summary>
        private static string LocalDir => Path.Combine(Path.GetTempPath(), "CYVIVO_ManuscriptTemplate");

        /// <summary>
        /// 清除内存中的所有缓存条目
        /// </summary>
        public static void Clear()
        {
            // Only the in-memory entries are dropped. Downloaded files stay in the temp folder,
            // and EnsureLocalFile picks them up again when the path and version match.
            lock (_lock)
            {
                _cache.Clear();
            }
        }

        /// <summary>
        /// 获取稿件模板本地文件路径
        /// 工单 BOM 已关联稿件但存储路径为空时抛异常阻断打印
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="type">稿件类型</param>
        /// <param name="filePath">输出的本地文件路径</param>
        /// <returns>true: 找到对应类型的稿件；false: 工单 BOM 中无此类型稿件（走原逻辑）</returns>
        public static bool TryGetLocalTemplate(double workOrderId, ManuscriptType type, out string filePath)
        {
            filePath = null;
            // The key is the work order id plus the numeric manuscript type. For example, work
            // order 1024 with type value 2 gives "1024_2".
            string cacheKey = string.Format("{0}_{1}", workOrderId, (int)type);

            // The BOM is queried on every call, even when the cache holds an entry. This way a
            // changed storage path or update date is seen at once, and the cache only spares the
            // file lookup and download.
            var detail = FindManuscriptDetail(workOrderId, type);
            if (detail == null)
            {
                // This entry is never returned as a hit, because the check below requires a
                // non-empty FilePath.
                lock (_lock) { _cache[cacheKey] = new CacheItem { FilePath = null }; }
                return false;
            }

            // 已关联但存储路径为空 -> 阻断打印并提示
            if (detail.StorageAdress.IsNullOrEmpty())
            {
                lock (_lock) { _cache.Remove(cacheKey); }
                throw new ValidationException("工单BOM已关联{0}稿件，但稿件文件尚未下载（存储路径为空），请先执行稿件文件下载调度。".L10nFormat(type.ToLabel()));
            }

            // 内存中已有缓存且存储路径和版本一致
            lock (_lock)
            {
                // All four conditions must hold. The last one catches cached files deleted from
                // the temp folder outside this class; such a key falls through to EnsureLocalFile.
                if (_cache.TryGetValue(cacheKey, out var cached) &&
                    cached.FilePath.IsNotEmpty() &&
                    cached.StorageAdress == detail.StorageAdress &&
                    cached.UpdateDate == detail.UpdateDate &&
                    File.Exists(cached.FilePath))
                {
                    filePath = cached.FilePath;
                    return true;
                }
            }

            // 本地缓存目录下查找（按 storageAdress + UpdateDate 匹配）
            filePath = EnsureLocalFile(detail.StorageAdress, detail.UpdateDate);

            lock (_lock)
            {
                _cache[cacheKey] = new CacheItem
                {
                    FilePath = filePath,
                    StorageAdress = detail.StorageAdress,
                    UpdateDate = detail.UpdateDate
                };
            }
            return true;
        }

        /// <summary>
        /// 查找工单BOM上关联的稿件详情
        /// </summary>
        private static ManuscriptfileDetail FindManuscriptDetail(double workOrderId, ManuscriptType type)
        {
            // The first BOM whose detail has the requested type wins, and later matches are
            // ignored. BOMs without ManuscriptfileDetailId are skipped even if a detail object is
            // present.
            var bomController = AppRuntime.Service.Resolve<WorkOrderBomController>();
            var bomList = bomController.GetManuscriptBomsByWorkOrder(workOrderId);

            foreach (var bom in bomList)
            {
                if (!bom.ManuscriptfileDetailId.HasValue) continue;
                var detail = bom.ManuscriptfileDetail;
                if (detail != null && detail.ManuscriptType == type)
                    return detail;
            }
            return null;
        }

        /// <summary>
        /// 确保稿件文件存在于本地缓存目录中，不存在则下载
        /// 文件命名方式: {storageAdress 哈希}_{UpdateDate}_{fileName}
        /// </summary>
        /// <param name="storageAdress">存储路径，格式为 "子目录/文件名"</param>
        /// <param name="updateDate">稿件的最后修改时间（秒级，格式 yyyyMMddHHmmss）</param>
        private static string EnsureLocalFile(string storageAdress, DateTime updateDate)
        {
            if (!Directory.Exists(LocalDir))
                Directory.CreateDirectory(LocalDir);

            // 文件名从存储路径中提取
            var fileName = storageAdress.Substring(storageAdress.LastIndexOf('/') + 1);
            if (fileName.IsNullOrEmpty())
                throw new ValidationException("稿件存储路径格式不正确，无法提取文件名。".L10N());

            // The hash only groups the files of one storage path. Different paths can share a
            // hash, and then they share cleanup too.
            var keyHash = Math.Abs(storageAdress.GetHashCode()).ToString();
            // The tag has second precision, so two updates within the same second map to the same
            // file name.
            var versionTag = updateDate.ToString("yyyyMMddHHmmss");
            // This yields names like "{hash}_{14-digit tag}_box.btw" in the temp folder.
            var localPath = Path.Combine(LocalDir, keyHash + "_" + versionTag + "_" + fileName);

            // 本地文件已存在 -> 直接返回
            if (File.Exists(localPath))
                return localPath;

            // Download comes before cleanup, so a failed download leaves the older version on
            // disk.
            DownloadFromHttp(storageAdress, localPath);

            // 清理旧版本缓存文件（版本号变了说明有新标签）
            CleanupOldVersions(keyHash, versionTag);

            return localPath;
        }

        /// <summary>
        /// 清理旧版本的缓存文件（版本号变了说明有新标签，旧文件应删除）
        /// </summary>
        private static void CleanupOldVersions(string prefix, string currentVersion)
        {
            try
            {
                // The "_" after the prefix keeps hash "12" from matching files of hash "123".
                foreach (var file in Directory.GetFiles(LocalDir, prefix + "_*"))
                {
                    // Every file with this hash but another version is removed, keeping only the
                    // current version.
                    if (!Path.GetFileName(file).StartsWith(prefix + "_" + currentVersion + "_", StringComparison.Ordinal))
                    {
                        // A file that cannot be deleted, for example one still open, is left for a
                        // later cleanup.
                        try { File.Delete(file); } catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 通过附件服务下载文件
        /// </summary>
        private static void DownloadFromHttp(string storageAdress, string localPath)
        {
            try
            {
                AppRuntime.Logger.Info($"稿件模板下载开始：存储路径={storageAdress}，本地路径={localPath}");

                // 从存储路径中拆出文件名和子目录
                var fileName = storageAdress.Substring(storageAdress.LastIndexOf('/') + 1);
                // A path without '/' makes Substring(0, -1) throw. The catch below reports this as
                // a download failure.
                var subDir = storageAdress.Substring(0, storageAdress.LastIndexOf('/'));

                // 通过附件服务下载文件
                var fileService = AppRuntime.Service.Resolve<AttachmentController>();
                byte[] fileBytes = fileService.FileDownload(subDir, fileName);

                // Empty content counts as a failure, so a zero-byte file is never written and
                // later treated as cached.
                if (fileBytes == null || fileBytes.Length == 0)
                {
                    throw new ValidationException("下载的文件内容为空。".L10N());
                }

                File.WriteAllBytes(localPath, fileBytes);

                AppRuntime.Logger.Info($"稿件模板下载完成：大小={fileBytes.Length} 字节，路径={localPath}");
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error($"稿件模板下载失败：存储路径={storageAdress}，错误={ex.Message}", ex);
                // A partial file is removed; otherwise File.Exists in EnsureLocalFile would accept
                // it on the next call.
                if (File.Exists(localPath))
                {
                    try { File.Delete(localPath); } catch { }
                }
                // Every failure, including the empty-content one above, is rethrown as a
                // ValidationException that carries the inner message only as text.
                throw new ValidationException("稿件模板下载失败：{0}，原因：{1}".L10nFormat(storageAdress, ex.Message));
            }
        }

        private static readonly Dictionary<string, CacheItem> _cache = new Dictionary<string, CacheItem>();
        private static readonly object _lock = new object();

        /// <summary>
        /// 内部缓存条目
        /// </summary>
        private class CacheItem
        {
            public string FilePath { get; set; }
            public string StorageAdress { get; set; }
            public DateTime UpdateDate { get; set; }
        }
    }

    public static class PrintHelperOutPackage
    {
        /// <summary>
        /// 打印外包装标签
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
            // 1. 先检查工单 BOM 上是否关联了外包装箱体稿件 -> 使用该稿件模板
            // 2. 否则初始化型号包装规则模板 (原逻辑)
            string manuscriptOutBoxPath = null;
            string localPath;
            // This call throws when the BOM links an outer-box manuscript whose storage path is
            // empty. Printing stops instead of falling back to the rule template.
            bool hasManuscriptOutBox = ManuscriptTemplateCache.TryGetLocalTemplate(woId.Value, ManuscriptType.外包装箱体, out localPath);
            if (hasManuscriptOutBox)
                manuscriptOutBoxPath = localPath;

            // 原逻辑获取包装规则详情
            UdiItemPackageRuleDetail detail = null;
            if (!hasManuscriptOutBox)
            {
                // Without a manuscript, a missing or disabled box template ends the method
                // silently: nothing is printed and no error is raised.
                detail = AppRuntime.Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(woId.Value);
                if (detail == null || detail.BoxPrintTemplate == null) return;
                if (detail.BoxPrintTemplate == null || detail.BoxPrintTemplate.State == State.Disable) return;
            }

            // ==================== 稿件固定打印逻辑结束 ====================

            var station = RF.GetById<Station>(stationId);
            var outPrinterConfig = ConfigService.GetConfig<SecurityPrinterConfigConfigValue, Station>(new SecurityPrinterConfigConfig(), typeof(SecurityV2ViewModel), station);
            // The printer is checked only after a template is found, so skipped prints never
            // require a printer setting.
            if (outPrinterConfig == null || outPrinterConfig.PrinterOutside.IsNullOrEmpty()) throw new ValidationException("请先配置外包装标签打印机".L10N());

            // A manuscript prints exactly once. The rule template prints BoxPrintCount times, with
            // null meaning 1 and zero or less meaning no label. Each pass re-fetches the template.
            var printCount = hasManuscriptOutBox ? 1 : (detail.BoxPrintCount ?? 1);
            for (int i = 0; i < printCount; i++)
            {
                PrintBarcode(wo, outPrinterConfig.PrinterOutside, detail?.BoxPrintTemplate, manuscriptOutBoxPath);
            }
        }

        /// <summary>
        /// 打印外包装标签
        /// </summary>
        /// <param name="manuscriptFilePath">稿件模板本地文件路径，非空时优先使用；为空则从数据库下载</param>
        public static void PrintBarcode(WOSecurity wo, string printer, PrintTemplate template, string manuscriptFilePath = null)
        {
            var useManuscript = manuscriptFilePath.IsNotEmpty();

            // 如果是稿件文件，直接使用磁盘文件路径；否则从数据库下载打印模板
            var tmpFilePath = useManuscript
                ? manuscriptFilePath
                : AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(template.Id);

            var printable = new OutsidePrintable();

            var useTrim = PrintTemplateHelper.SupplementPrintTemplate(tmpFilePath, printable.Separator);

            // Path.GetExtension keeps the leading dot (".btw"), while the rule template supplies
            // its Type. GetReportByExtension receives whichever form applies.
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
                        // The unit is re-read by Id before WasPrinted is set. If it no longer
                        // exists, nothing is marked.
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
            // Same manuscript-first rule as the outer package. An empty storage path throws here.
            bool hasManuscript = ManuscriptTemplateCache.TryGetLocalTemplate(woId.Value, ManuscriptType.底座, out localPath);
            if (hasManuscript)
                manuscriptFilePath = localPath;

            // 原逻辑获取包装规则详情
            UdiItemPackageRuleDetail detail = null;
            if (!hasManuscript)
            {
                // The two skip cases only write to the debug output, so a release build skips
                // silently.
                detail = AppRuntime.Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(woId.Value);
                if (detail == null || detail.PrintTemplate == null)
                {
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

            // BottomPrintCount follows the same rule: null prints once, zero or less prints
            // nothing.
            var printCount = hasManuscript ? 1 : (detail.BottomPrintCount ?? 1);
            for (int i = 0; i < printCount; i++)
            {
                PrintBarcode(wo, outPrinterConfig.PrinterBottom, detail?.PrintTemplate, manuscriptFilePath);
            }
        }

        /// <summary>
        /// Prints one base label for wo. The manuscript path takes priority over template, and
        /// template may be null only when a manuscript path is given.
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
