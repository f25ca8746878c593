/*
 * Runs a view's data loader on a pool thread, then on the UI thread raises DataLoaded, whose
 * handlers may swap the result, and sets the view's Data; the last loader is remembered so
 * ReloadDataAsync repeats it.
 */
using System;
using System.Threading.Tasks;

namespace CYVIVO.Wpf
{
    /// <summary>加载的数据（可以换掉）</summary>
    public class DataLoadedEventArgs : EventArgs
    {
        public DataLoadedEventArgs(object data) { this.Data = data; }

        /// <summary>设置到视图的数据</summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// 在后台加载视图的数据，加载完在界面线程上设置视图的数据
    /// </summary>
    public class ViewDataLoader
    {
        private readonly LogicalView _view;
        private Func<object> _lastLoader;

        public ViewDataLoader(LogicalView view)
        {
            _view = view;
        }

        /// <summary>是否已经加载过数据</summary>
        public bool AnyLoaded { get; private set; }

        /// <summary>是否正在加载</summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// 加载数据：用 <paramref name="loader"/>（为空时用视图的默认加载，列表视图按它的查询视图）在后台取数
        /// </summary>
        public Task LoadDataAsync(Func<object> loader = null)
        {
            // Precedence is the passed loader, then the remembered one, then the view's default;
            // whichever wins is remembered.
            _lastLoader = loader ?? _lastLoader ?? _view.DefaultDataLoader();
            var current = _lastLoader;
            // With nothing to run, return at once without touching IsLoading.
            if (current == null) return Task.CompletedTask;
            this.IsLoading = true;
            return Task.Run(current).ContinueWith(t =>
            {
                this.IsLoading = false;
                // On failure the base exception is shown, AnyLoaded and the view's data stay as
                // they were, and the returned task still completes normally.
                if (t.IsFaulted)
                {
                    ClientRuntime.MessageService.ShowException(t.Exception.GetBaseException());
                    return;
                }
                this.AnyLoaded = true;
                ClientRuntime.MainThread.InvokeIfRequired(() =>
                {
                    var args = new DataLoadedEventArgs(t.Result);
                    this.DataLoaded?.Invoke(this, args);
                    // The view gets args.Data, which a handler may have replaced.
                    _view.Data = args.Data;
                });
            });
        }

        /// <summary>数据加载之后、设置到视图之前（处理者可以换掉数据）</summary>
        public event EventHandler<DataLoadedEventArgs> DataLoaded;

        /// <summary>用上一次的加载方法重新加载</summary>
        public Task ReloadDataAsync() => this.LoadDataAsync(_lastLoader);
    }
}
