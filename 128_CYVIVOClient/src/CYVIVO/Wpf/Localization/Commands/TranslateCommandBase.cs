/*
 * Base for list commands that fill in a culture's resources with an online translation engine,
 * which subclasses set in Engine. After the user confirms, the work runs on the thread pool: it
 * loads the culture's filtered resources, translates each key, saves the resources, then saves the
 * culture marked Updated. A continuation on the UI thread clears _isTranslating and reports either
 * the error or the number of translated resources.
 */
using System;
using System.Threading.Tasks;
using CYVIVO.Domain;
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 在线翻译命令的基类：用 <see cref="Engine"/> 把文化列表中当前文化还没有翻译的资源（值为空或与键相同）译出并保存，
    /// 然后保存文化（版本加一，客户端据此更新资源）。翻译在后台进行，其间 _isTranslating 为真
    /// </summary>
    public abstract class TranslateCommandBase : ListViewCommand
    {
        /// <summary>是否正在翻译</summary>
        protected volatile bool _isTranslating;

        /// <summary>翻译使用的在线翻译</summary>
        protected TranslateEngine Engine { get; set; }

        /// <summary>选中了一种已保存的文化时可以执行</summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var culture = view.Current as Culture;
            return culture != null && culture.PersistenceStatus != PersistenceStatus.New;
        }

        public override void Execute(ListLogicalView view)
        {
            // CanExecute requires that a saved Culture is current.
            var culture = (Culture)view.Current;
            if (!ClientRuntime.MessageService.AskQuestion("用{0}翻译文化[{1}]中还没有翻译的资源？".L10N().FormatArgs(this.Label, culture.Name))) return;
            // The flag is volatile because it is set here and cleared in the continuation, and
            // other threads may read it.
            _isTranslating = true;
            Task.Run(() =>
            {
                var resources = AppRuntime.Service.Resolve<CultureController>().GetResources(new ResourceCriteria { CultureId = culture.Id, IsFilter = true });
                foreach (var resource in resources)
                    resource.Value = this.Engine.Translate(resource.Key, culture);
                RepositoryFactory.Save(resources);
                var saved = RF.GetById<Culture>(culture.Id);
                saved.PersistenceStatus = PersistenceStatus.Updated;
                RF.Save(saved);
                return resources.Count;
            }).ContinueWith(t => ClientRuntime.MainThread.InvokeIfRequired(() =>
            {
                _isTranslating = false;
                // GetBaseException shows the root cause rather than the task's wrapper. Result is
                // read only in the branch where there was no exception.
                if (t.Exception != null) ClientRuntime.MessageService.ShowException(t.Exception.GetBaseException());
                else ClientRuntime.MessageService.ShowMessage("已翻译 {0} 条资源".L10N().FormatArgs(t.Result));
            }));
        }
    }
}
