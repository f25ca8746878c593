/*
 * Answers whether a security code, a type-1 handle or a type-2 handle already exists. Once loaded,
 * it checks three case-insensitive in-memory sets; otherwise it runs one database query per check
 * through SecurityController. LoadCacheAsync reads all three lists on a thread-pool thread, and
 * AddToCache records codes as rows are reported. _addLock and _pendingAdds coordinate the two:
 * codes added while a load runs are queued and merged into the new sets before IsCacheLoaded
 * becomes true, so they survive the sets being replaced. ClearCache drops the sets and sends
 * checks back to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.MES.WIP.Security;

namespace CYVIVO.Wpf.MES.Security.V2.Services
{
    /// <summary>
    /// 重复校验缓存服务
    /// 专门用于:
    /// 1. 防伪码重复校验
    /// 2. 手柄1重复校验
    /// 3. 手柄2重复校验
    ///
    /// - 全量加载所有防伪码/手柄数据到内存
    /// - 本地内存查询 (哈希表查找)
    /// - 写入时同步更新缓存
    /// </summary>
    public class DuplicateCheckCacheService
    {
        /// <summary>
        /// Built with OrdinalIgnoreCase, so "ab" and "AB" count as the same code.
        /// </summary>
        private HashSet<string> _existingSecurityCodes;
        private HashSet<string> _existingHandles;
        private HashSet<string> _existingHandlesB;

        /// <summary>
        /// Guards _pendingAdds and the moment IsCacheLoaded turns true.
        /// </summary>
        private readonly object _addLock = new object();
        // Codes saved while a load is running; non-null only during a load.
        private List<string[]> _pendingAdds;

        public bool IsCacheLoaded { get; private set; }

        /// <summary>
        /// 异步加载重复校验缓存
        /// 加载所有已报工的防伪码/手柄号数据
        /// </summary>
        public async Task LoadCacheAsync()
        {
            // The queue is created before the worker starts, so adds made during the load are
            // captured.
            lock (_addLock) { _pendingAdds = new List<string[]>(); }
            await Task.Run(() =>
            {
                try
                {
                    // Resolved and queried on the worker thread, so the caller's thread is not
                    // blocked.
                    var controller = AppRuntime.Service.Resolve<SecurityController>();

                    // 加载所有防伪码
                    _existingSecurityCodes = new HashSet<string>(
                        controller.GetAllSecurityCodes(), StringComparer.OrdinalIgnoreCase);

                    // 加载所有手柄1
                    _existingHandles = new HashSet<string>(
                        controller.GetAllHandles(), StringComparer.OrdinalIgnoreCase);

                    // 加载所有手柄2
                    _existingHandlesB = new HashSet<string>(
                        controller.GetAllHandlesB(), StringComparer.OrdinalIgnoreCase);

                    // Merging under the lock means AddToCache sees either an open queue or a
                    // loaded cache, never a gap between them. Each queued array holds security
                    // code, handle and handle B at positions 0, 1 and 2, and empty entries are
                    // skipped.
                    lock (_addLock)
                    {
                        // The fallback covers a queue that another overlapping load set to null
                        // when it finished first.
                        foreach (var p in _pendingAdds ?? new List<string[]>())
                        {
                            if (!string.IsNullOrEmpty(p[0])) _existingSecurityCodes.Add(p[0]);
                            if (!string.IsNullOrEmpty(p[1])) _existingHandles.Add(p[1]);
                            if (!string.IsNullOrEmpty(p[2])) _existingHandlesB.Add(p[2]);
                        }
                        _pendingAdds = null;
                        // Set only after the merge, so checks never read sets that are missing
                        // queued codes.
                        IsCacheLoaded = true;
                    }

                    // Writes the three set sizes to the debug output.
                    System.Diagnostics.Debug.WriteLine(
                        $"[缓存] 重复校验缓存加载完成: 防伪码 {_existingSecurityCodes.Count} 条, " +
                        $"手柄1 {_existingHandles.Count} 条, 手柄2 {_existingHandlesB.Count} 条");
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error("加载重复校验缓存失败", ex);
                    // On failure the queue is dropped and IsCacheLoaded stays false. Any sets
                    // already assigned are ignored, and checks use the database.
                    lock (_addLock) { _pendingAdds = null; }
                    IsCacheLoaded = false;
                }
            });
        }

        /// <summary>
        /// 检查防伪码是否已存在 (防止重复报工)
        /// 缓存已加载时查询本地内存, 否则查询数据库
        /// </summary>
        public bool ExistsSecurityCode(string securityCode)
        {
            // Null or empty never counts as a duplicate and never reaches the database.
            if (string.IsNullOrEmpty(securityCode))
                return false;

            // 缓存命中且已加载,直接返回
            if (IsCacheLoaded && _existingSecurityCodes != null)
                return _existingSecurityCodes.Contains(securityCode);

            // 缓存未加载,回退到数据库查询
            var controller = AppRuntime.Service.Resolve<SecurityController>();
            // Used before a load finishes, after a failed load, or after ClearCache.
            return controller.ExistByCode(securityCode);
        }

        /// <summary>
        /// 检查手柄1是否已存在 (防止重复报工)
        /// </summary>
        public bool ExistsHandle(string handleCode)
        {
            // The same pattern as ExistsSecurityCode, applied to the type-1 handle set.
            if (string.IsNullOrEmpty(handleCode))
                return false;

            if (IsCacheLoaded && _existingHandles != null)
                return _existingHandles.Contains(handleCode);

            var controller = AppRuntime.Service.Resolve<SecurityController>();
            return controller.ExistByHandle(handleCode);
        }

        /// <summary>
        /// 检查手柄2是否已存在 (防止重复报工)
        /// </summary>
        public bool ExistsHandleB(string handleCode)
        {
            // The same pattern as ExistsSecurityCode, applied to the type-2 handle set.
            if (string.IsNullOrEmpty(handleCode))
                return false;

            if (IsCacheLoaded && _existingHandlesB != null)
                return _existingHandlesB.Contains(handleCode);

            var controller = AppRuntime.Service.Resolve<SecurityController>();
            return controller.ExistByHandleB(handleCode);
        }

        /// <summary>
        /// 报工后更新缓存 (新记录加入)
        /// </summary>
        public void AddToCache(string securityCode, string handle, string handleB)
        {
            // Also held for a running load (a reload too), which adds it once its sets are built;
            // with no load running, a later load re-reads every code from the database.
            lock (_addLock)
            {
                // The queue exists only during a load. Outside a load, the null-conditional makes
                // this line do nothing.
                _pendingAdds?.Add(new[] { securityCode, handle, handleB });
                if (!IsCacheLoaded)
                    return;
            }

            // Empty values are skipped here, as they are in the load merge.
            if (!string.IsNullOrEmpty(securityCode))
                _existingSecurityCodes?.Add(securityCode);
            if (!string.IsNullOrEmpty(handle))
                _existingHandles?.Add(handle);
            if (!string.IsNullOrEmpty(handleB))
                _existingHandlesB?.Add(handleB);
        }

        /// <summary>
        /// 清空缓存 (重新加载用)
        /// </summary>
        public void ClearCache()
        {
            _existingSecurityCodes?.Clear();
            _existingHandles?.Clear();
            _existingHandlesB?.Clear();

            // After this, checks go to the database. A load still running will install its own
            // sets afterwards and set IsCacheLoaded to true again.
            _existingSecurityCodes = null;
            _existingHandles = null;
            _existingHandlesB = null;
            IsCacheLoaded = false;
        }
    }
}
