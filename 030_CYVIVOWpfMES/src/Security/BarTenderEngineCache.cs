/*
 * Keeps one started BarTender engine per thread so repeated prints skip the engine start-up cost.
 * Get lazily creates and starts the engine and stores it in a thread-static field. Reset clears
 * that field and then stops and disposes the old engine, so the next Get builds a fresh one.
 * Prewarm simply calls Get early and swallows any failure, which helps only if later prints run on
 * the same thread.
 */
using Seagull.BarTender.Print;
using static CYVIVO.AppRuntime;

namespace CYVIVO.Wpf.MES.Security
{
    /// <summary>
    /// 缓存当前线程的 BarTender 引擎，避免每次打印都重启打印引擎。
    ///
    /// 线程私有：与调用方同线程复用同一引擎实例。
    /// 引擎异常时由调用方 <see cref="Reset"/> 后再取一次（失效后惰性重建）。
    /// </summary>
    public static class BarTenderEngineCache
    {
        /// <summary>
        /// ThreadStatic gives every thread its own slot, so an engine started on one thread is
        /// never seen by another, and each thread starts with null.
        /// </summary>
        [System.ThreadStatic]
        private static Engine engine;

        /// <summary>当前线程是否持有活引擎（供退出钩子判断是否需要释放）。</summary>
        public static bool IsRunning => engine != null;

        /// <summary>取当前线程的引擎，首次调用时启动。</summary>
        public static Engine Get()
        {
            if (engine != null)
                return engine;

            // The engine is kept in a local until Start succeeds. A failed start is disposed and
            // rethrown, leaving the field null so the next Get retries.
            var started = new Engine(true);
            try
            {
                started.Start();
            }
            catch
            {
                started.Dispose();
                throw;
            }
            engine = started;
            return engine;
        }

        /// <summary>释放当前线程的引擎（打印异常或应用退出时调用）。</summary>
        public static void Reset()
        {
            var current = engine;
            // The field is cleared before Stop and Dispose run, so a later Get starts a new engine
            // whatever those calls do.
            engine = null;
            if (current == null)
                return;
            try
            {
                current.Stop();
            }
            catch (System.Exception ex)
            {
                // Stop and Dispose failures are only logged, so a reset still releases as much as
                // it can.
                Logger.Warn("停止 BarTender 引擎失败：" + ex.Message);
            }
            try
            {
                current.Dispose();
            }
            catch (System.Exception ex)
            {
                Logger.Warn("释放 BarTender 引擎失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 预启动引擎：省掉首次打印时的冷启动等待。
        /// 纯 best-effort，失败不影响任何流程。
        /// </summary>
        public static void Prewarm()
        {
            try
            {
                Get();
                Logger.Info("BarTender 引擎已预启动");
            }
            catch (System.Exception ex)
            {
                Logger.Warn("预启动 BarTender 引擎失败：" + ex.Message);
            }
        }
    }
}
