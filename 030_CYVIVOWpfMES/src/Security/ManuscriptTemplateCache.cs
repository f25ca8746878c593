/*
 * Resolves the local file path of a work order's manuscript template of a given type, downloading
 * it through the attachment controller when needed. TryGetLocalTemplate looks up the BOM detail on
 * every call. It then compares the detail's storage address and update time with an entry in a
 * static dictionary guarded by a lock, and returns a matching entry whose file still exists.
 * Otherwise EnsureLocalFile builds a versioned name under a temp folder, downloads the file if it
 * is absent and deletes other versions of the same address. Clear empties the dictionary so the
 * next call re-checks the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.Manuscriptfiles;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.Securitys;

namespace CYVIVO.Wpf.MES.Security;

/// <summary>
/// 稿件模板缓存。
/// 以「工单Id + 稿件类型」为缓存键的本地路径注册表，
/// 版本判断逻辑在此处统一管控，不侵入外部实体定义。
/// </summary>
public static class ManuscriptTemplateCache
{
    /// <summary>
    /// Last resolved state per key; a hit needs FilePath, StorageAdress and UpdateDate all to match
    /// the current BOM detail.
    /// </summary>
    private class CacheItem
    {
        public string FilePath { get; set; }
        public string StorageAdress { get; set; }
        public DateTime UpdateDate { get; set; }
    }

    /// <summary>
    /// Keyed by "workOrderId_typeValue" and touched only inside lock(_lock), while file checks and
    /// downloads run outside the lock.
    /// </summary>
    private static readonly Dictionary<string, CacheItem> _cache = new Dictionary<string, CacheItem>();
    private static readonly object _lock = new object();

    /// <summary>
    /// Download folder under the user temp path, created on demand by EnsureLocalFile.
    /// </summary>
    private static string LocalDir =>
        System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CYVIVO_ManuscriptTemplate");

    /// <summary>手动清空配置变更时由外部调用，强制下次重新校验版本</summary>
    public static void Clear()
    {
        lock (_lock)
            _cache.Clear();
    }

    /// <summary>
    /// 按工单和稿件类型尝试获取本地文件路径。
    /// BOM中未设置指定类型稿件时返回false，路径不一致时自动重新下载。
    /// </summary>
    /// <param name="workOrderId">工单Id</param>
    /// <param name="type">稿件类型（合格证或保修卡）</param>
    /// <param name="filePath">输出：本地文件路径，BOM无稿件时为null</param>
    /// <returns>true=有稿件已就绪，false=BOM中无此类型稿件</returns>
    public static bool TryGetLocalTemplate(double workOrderId, ManuscriptType type, out string filePath)
    {
        filePath = null;
        // For example work order 1001 gives "1001_" followed by the integer value of the type.
        var key = $"{workOrderId}_{(int)type}";

        // The BOM query runs before the cache check on every call, so the cache saves the
        // download, not the lookup.
        var detail = FindManuscriptDetail(workOrderId, type);
        if (detail == null)
        {
            // This null-path entry never passes the hit check below, so a missing manuscript is
            // looked up again on the next call.
            lock (_lock) { _cache[key] = new CacheItem { FilePath = null }; }
            return false;
        }

        if (detail.StorageAdress.IsNullOrEmpty())
        {
            // Dropping the entry makes a later call rebuild it once the address has been filled
            // in.
            lock (_lock) { _cache.Remove(key); }
            throw new ValidationException("工单BOM已关联{0}稿件，但稿件文件尚未下载（存储路径为空），请先执行稿件文件下载调度。".L10nFormat(type.ToLabel()));
        }

        // 路径或时间戳一致则直接返回缓存
        lock (_lock)
        {
            // File.Exists covers the case where the temp file was deleted after it was cached.
            if (_cache.TryGetValue(key, out var
                    cached)
                && cached.FilePath.IsNotEmpty()
                && cached.StorageAdress == detail.StorageAdress
                && cached.UpdateDate == detail.UpdateDate
                && File.Exists(cached.FilePath))
            {
                filePath = cached.FilePath;
                return true;
            }
        }

        // May throw ValidationException from file-name extraction or download, in which case the
        // dictionary is left as it was.
        filePath = EnsureLocalFile(detail.StorageAdress, detail.UpdateDate);
        lock (_lock)
        {
            _cache[key] = new CacheItem
            {
                FilePath = filePath,
                StorageAdress = detail.StorageAdress,
                UpdateDate = detail.UpdateDate
            };
        }
        return true;
    }

    // ---------------------------------------------------------------
    // 私有辅助
    // ---------------------------------------------------------------

    private static ManuscriptfileDetail FindManuscriptDetail(double workOrderId, ManuscriptType type)
    {
        var boms = AppRuntime.Service.Resolve<WorkOrderBomController>()
            .GetManuscriptBomsByWorkOrder(workOrderId);

        foreach (var bom in boms)
        {
            if (!bom.ManuscriptfileDetailId.HasValue) continue;
            var detail = bom.ManuscriptfileDetail;
            if (detail != null && detail.ManuscriptType == type) return detail;
        }
        return null;
    }

    /// <summary>
    /// Builds "&lt;hash of address&gt;_&lt;yyyyMMddHHmmss of updateDate&gt;_&lt;last path
    /// segment&gt;", so a new update time gives a new file name; e.g. ".../cert.btw" becomes
    /// "&lt;hash&gt;_&lt;14-digit stamp&gt;_cert.btw".
    /// </summary>
    private static string EnsureLocalFile(string storageAdress, DateTime updateDate)
    {
        if (!Directory.Exists(LocalDir)) Directory.CreateDirectory(LocalDir);

        var parts = storageAdress.Split('/');
        var fileName = parts[parts.Length - 1];
        // An address ending in '/' leaves an empty last segment and is rejected here.
        if (fileName.IsNullOrEmpty()) throw new ValidationException("稿件存储路径格式不正确，无法提取文件名。".L10N());

        var prefix = Math.Abs(storageAdress.GetHashCode()).ToString();
        var versionTag = updateDate.ToString("yyyyMMddHHmmss");
        var localFileName = $"{prefix}_{versionTag}_{fileName}";
        var localPath = Path.Combine(LocalDir, localFileName);

        // An existing file with this version tag is reused without downloading or cleanup.
        if (File.Exists(localPath)) return localPath;

        DownloadFromHttp(storageAdress, localPath);
        // Cleanup runs only after a fresh download, and keeps the file just written because its
        // name carries currentVersion.
        CleanupOldVersions(prefix, versionTag);
        return localPath;
    }

    private static void CleanupOldVersions(string prefix, string currentVersion)
    {
        try
        {
            // Matches every file that shares the address hash, then deletes those whose version
            // tag differs; files that can't be deleted are skipped silently.
            foreach (var f in Directory.GetFiles(LocalDir, $"{prefix}_*"))
            {
                if (!Path.GetFileName(f).StartsWith($"{prefix}_{currentVersion}_", StringComparison.Ordinal))
                {
                    try { File.Delete(f); }
                    catch { /* 文件可能被占用，跳过 */ }
                }
            }
        }
        catch { /* 清理失败不影响主流程 */ }
    }

    private static void DownloadFromHttp(string storageAdress, string localPath)
    {
        try
        {
            AppRuntime.Logger.Info($"稿件模板下载开始：存储路径={storageAdress}，本地路径={localPath}");

            //解析存储路径，分离 fileDir 和 fileName（原 URL 格式为 fileDir/fileName）
            var fileName = storageAdress.Substring(storageAdress.LastIndexOf('/') + 1);
            // An address without '/' makes LastIndexOf return -1 and this Substring throw; the
            // catch below turns that into the download-failure ValidationException.
            var fileDir = storageAdress.Substring(0, storageAdress.LastIndexOf('/'));

            //通过 Server Controller 下载文件，对齐原框架附件下载方式
            var data = AppRuntime.Service.Resolve<AttachmentController>().FileDownload(fileDir, fileName);

            // Empty content counts as a failure, so no zero-byte template is written or cached.
            if (data == null || data.Length == 0)
            {
                throw new ValidationException("下载的文件内容为空。".L10N());
            }

            File.WriteAllBytes(localPath, data);

            AppRuntime.Logger.Info($"稿件模板下载完成：大小={data.Length} 字节，路径={localPath}");
        }
        catch (Exception e)
        {
            AppRuntime.Logger.Error($"稿件模板下载失败：存储路径={storageAdress}，错误={e.Message}", e);
            // Removes a partly written file so a later call can't reuse it through the File.Exists
            // shortcut in EnsureLocalFile.
            if (File.Exists(localPath))
            {
                try { File.Delete(localPath); }
                catch { /* 清理失败不影响上层报错 */ }
            }
            throw new ValidationException("稿件模板下载失败：{0}，原因：{1}".L10nFormat(storageAdress, e.Message));
        }
    }
}
