/*
 * Save command for a global configuration edited as a list of category rows. It loads the stored
 * Config for the entity's type name, or creates one if none exists. It then drops stored details
 * whose ids are no longer in the edited list. Each row's value is serialized to JSON and copied,
 * with its category key, into a matching or new stored detail. Finally it saves the Config and
 * clears the view's dirty flag.
 */
namespace CYVIVO.Wpf.Common.Configs.Global
{
    using global::CYVIVO;
    using global::CYVIVO.Common.Configs;
    using global::CYVIVO.Common.Configs.Global;
    using global::CYVIVO.Domain;
    using global::CYVIVO.Domain.Serialization.Json;
    using CYVIVO.Wpf.Command;
    using System;
    using System.Data;
    using System.Linq;

    [CYVIVO.Command(ImageName = "Save", Label = "保存", ToolTip = "保存", GroupType = CYVIVO.GroupType.ListToolbarEditCommand)]
    internal class GlobalCategoryConfigEditSaveCommand : DetailViewCommand
    {
        /// <summary>
        /// 是否允许执行保存
        /// </summary>
        /// <param name="view">明细逻辑视图</param>
        /// <returns>是否允许</returns>
        /// <remarks>当前数据是全局配置且已被修改时允许保存。</remarks>
        public override bool CanExecute(DetailLogicalView view)
        {
            return view.Current is GlobalConfig && view.Data.IsDirty;
        }

        public override void Execute(DetailLogicalView view)
        {
            var configController = AppRuntime.Service.Resolve<ConfigController>();
            var entity = view.Data as GlobalConfig;
            // When no Config is stored for this type name yet, a new one is built with a fresh id
            // and marked New.
            var cfg = configController.Get(entity.TypeName);
            if (cfg == null)
            {
                cfg = new Config();
                cfg.GenerateId();
                cfg.PersistenceStatus = PersistenceStatus.New;
                cfg.TypeName = entity.TypeName;
            }

            // ToList copies the stale details first, so the list is not changed while Where is
            // still walking it.
            cfg.ConfigDetailList.Where(p => !entity.DetailList.Any(d => object.Equals(p.GetId(), d.GetId()))).ToList().ForEach(d => cfg.ConfigDetailList.Remove(d));

            foreach (var configDetail in entity.DetailList)
            {
                string value = null;
                // An empty value stops the whole save and reports a 1-based row number; the third
                // row reports 3. Save is never reached, so nothing is persisted, though earlier
                // rows may already be changed in memory.
                if (configDetail.Value == null)
                {
                    var row = entity.DetailList.IndexOf(configDetail);
                    ClientRuntime.MessageService.ShowError("第[{0}]行值不能为空".FormatArgs(row + 1));
                    return;
                }

                try
                {
                    value = DomainJsonConvert.SerializeObject(configDetail.Value, ConfigValueSerializerSettings.Settings);
                }
                catch (Exception ex)
                {
                    var row = entity.DetailList.IndexOf(configDetail);
                    // Serialization errors also stop the save, adding the exception message after
                    // the row number.
                    ClientRuntime.MessageService.ShowError("第[{0}]行值不能序列化:".FormatArgs(row + 1) + ex.Message);
                    return;
                }

                // Rows are matched to stored details by Id. A row without a stored counterpart
                // gets a new detail added to the Config.
                var cd = cfg.ConfigDetailList.FirstOrDefault(p => object.Equals(p.Id, configDetail.Id));
                if (cd == null)
                {
                    cd = new ConfigDetail();
                    cfg.ConfigDetailList.Add(cd);
                }
                cd.Category = configDetail.CategoryKey;
                cd.Value = value;
            }
            RepositoryFactory.Save(cfg);
            view.Data.MarkSaved();
        }
    }
}
