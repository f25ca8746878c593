/*
 * Save command for a global configuration that holds a single value. It loads the stored Config
 * for the edited type name, or creates one marked New with entity type "G". An existing Config is
 * marked Modified instead. The serialized ConfigValue is written into the first detail, then the
 * Config is saved and the view's dirty flag cleared.
 */
namespace CYVIVO.Wpf.Common.Configs.Global
{
    using System.Linq;

    using CYVIVO;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Configs.Global;
    using CYVIVO.Common.Configs.Module;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Serialization.Json;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Wpf.Command;

    [CYVIVO.Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存", GroupType = CYVIVO.GroupType.ListToolbarEditCommand)]
    internal class GlobalConfigEditSaveCommand : DetailViewCommand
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
            var cfg = configController.Get(entity.TypeName);
            if (cfg == null)
            {
                cfg = new Config();
                cfg.GenerateId();
                cfg.PersistenceStatus = PersistenceStatus.New;
                cfg.TypeName = entity.TypeName;
                // Entity type "G" is set only on a newly created Config; a loaded one keeps its
                // stored value.
                cfg.EntityType = "G";
            }
            else
            {
                cfg.PersistenceStatus = PersistenceStatus.Modified;
            }
            // Only the first detail is used; any further stored details are left as they are.
            var detail = cfg.ConfigDetailList.FirstOrDefault();
            if (detail == null)
            {
                detail = new ConfigDetail();
                cfg.ConfigDetailList.Add(detail);
            }
            detail.Value = DomainJsonConvert.SerializeObject(entity.ConfigValue, ConfigValueSerializerSettings.Settings);
            RepositoryFactory.Save(cfg);
            // MarkSaved clears IsDirty, which turns CanExecute false until the next edit.
            view.Data.MarkSaved();
        }
    }
}
