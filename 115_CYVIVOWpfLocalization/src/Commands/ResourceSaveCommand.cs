/*
 * Saves edited resources, then saves each culture those resources belong to. OnSaving records one
 * Culture per distinct Id from the dirty rows in _cultures before the save runs. OnSaved fetches
 * each recorded culture again, marks it Updated and saves it, then empties the list.
 */
using CYVIVO.Localization;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Wpf.Command;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 保存资源文件命令
    /// </summary>
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存数据", Gestures = "Ctrl+S", GroupType = CommandGroupType.Toolbar)]
    public class ResourceSaveCommand : ListSaveCommand
    {
        /// <summary>
        /// Shared between OnSaving and OnSaved of one save, and holds at most one Culture per Id.
        /// </summary>
        private List<Culture> _cultures = new List<Culture>();
        /// <summary>
        /// 即将保存之前
        /// </summary>
        /// <param name="view">逻辑视图</param>
        protected override void OnSaving(ListLogicalView view)
        {
            base.OnSaving(view);
            // Only rows whose IsDirty is true count.
            var resources = (view.Data as EntityList<Resource>).Where(p => p.IsDirty).OfType<Resource>();
            // With no dirty rows, _cultures keeps its contents, which are empty after a completed
            // OnSaved.
            if (resources.Count() <= 0)
                return;
            // Groups by culture Id and keeps the first of each group. For example, dirty rows in
            // cultures 1, 1 and 2 give two entries.
            _cultures = resources.Select(p => p.Culture).GroupBy(p => p.Id).Select(f => f.ToList().FirstOrDefault()).ToList();
        }
        /// <summary>
        /// 保存成功之后
        /// </summary>
        /// <param name="view">逻辑视图</param>
        protected override void OnSaved(ListLogicalView view)
        {
            base.OnSaved(view);
            //重新加载文化
            if (_cultures.Count > 0)
            {
                _cultures.ForEach(e =>
                {
                    // Each culture is fetched afresh by Id rather than using the stored instance.
                    // A culture that is no longer found is skipped.
                    var cultrue = RF.GetById<Culture>(e.Id);
                    if (cultrue != null)
                    {
                        // Marked Updated so RF.Save writes it as an update even though none of its
                        // fields were edited here.
                        cultrue.PersistenceStatus = PersistenceStatus.Updated;
                        RF.Save(cultrue);
                    }
                });
                // Cleared so the next save starts from an empty list.
                _cultures.Clear();
            }
        }
    }
}
