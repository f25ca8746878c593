/*
 * Builds and refreshes the stored module configurations from module metadata. LoadViewMetas
 * produces a map from each entity type to its generated view metadata, and LoadAllModules reads
 * the existing ModuleConfig records keyed by module key and platform. UpdateModule then takes one
 * module's config (or creates one), copies fields from the metadata, rebuilds its module views and
 * command lists, and saves it. The typeMetas map is shared by all the private helpers, both as a
 * cache of view metadata and as the graph ReadChildModule walks to find related entity types.
 * Views and commands that no longer apply are marked PersistenceStatus.Deleted rather than removed
 * from their lists.
 */
using CYVIVO.Common.Platform;
using CYVIVO.Threading;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;

namespace CYVIVO.Mda
{
    public class ModuleConfigUpdator
    {
        /// <summary>
        /// The class has no fields, so this shared instance carries no state between calls;
        /// everything flows through parameters.
        /// </summary>
        public static ModuleConfigUpdator Instance { get; } = new ModuleConfigUpdator();

        /// <summary>
        /// On cancellation the map built so far is returned instead of throwing, so callers may
        /// receive a partial result. Any failure for one entity aborts the whole load and is
        /// rethrown as a PlatformException naming that entity's qualified type name; a duplicate
        /// EntityType key would make Add throw and end up there too.
        /// </summary>
        public Dictionary<Type, List<EntityViewMeta>> LoadViewMetas(CancellationToken token)
        {
            var metas = new Dictionary<Type, List<EntityViewMeta>>();
            // Forces every entity to be loaded first, so the loop below covers all entities rather
            // than only those already loaded.
            CommonModel.Entities.EnsureAllLoaded();

            foreach (var modelEntityMeta in CommonModel.Entities)
            {
                if (token.IsCancellationRequested)
                {
                    return metas;
                }
                try
                {
                    metas.Add(modelEntityMeta.EntityType, GenerateEntityViewMetas(modelEntityMeta.EntityType));
                }
                catch (Exception ex)
                {
                    throw new PlatformException("添加视图[{0}]元数据失败".FormatArgs(modelEntityMeta.EntityType.GetQualifiedName()), ex);
                }
            }
            return metas;
        }
        /// <summary>
        /// Works as a growing worklist. It starts with the default view groups, and any extension
        /// group named by a created view is appended and processed later in the same loop, because
        /// Count is re-read on each pass. Example: defaults [A, B], where A extends C, gives [A, B,
        /// C], and C is created third. Contains stops duplicates, so each group yields exactly one
        /// view meta, in list order.
        /// </summary>
        private List<EntityViewMeta> GenerateEntityViewMetas(Type entityType)
        {
            var viewGrpups = new List<string>();
            viewGrpups.AddRange(ViewConfig.DefaultViewGroups);
            var viewMetas = new List<EntityViewMeta>();
            for (int i = 0; i < viewGrpups.Count; i++)
            {
                var viewGroupName = viewGrpups[i];
                var viewMeta = UIModel.Views.Create(entityType, viewGroupName, null, BlockConfigType.Common);
                foreach (var extendGroup in viewMeta.ExtendsionViewGroups)
                {
                    if (viewGrpups.Contains(extendGroup) == false)
                    {
                        viewGrpups.Add(extendGroup);
                    }
                }
                viewMetas.Add(viewMeta);
            }
            return viewMetas;
        }
        /// <summary>
        /// Keys are the module key plus "!" plus the platform name, e.g. "Order!Web". ToDictionary
        /// throws on a repeated key; the fallback loop then uses the indexer, so for duplicates the
        /// last record wins.
        /// </summary>
        public Dictionary<string, ModuleConfig> LoadAllModules()
        {
            Dictionary<string, ModuleConfig> modules;

            var queryResult = RF.GetAll<ModuleConfig>(null, null);
            try
            {
                modules = queryResult.ToDictionary(p => p.Key + "!" + p.Platform.ToString());
            }
            catch
            {
                //相同的Module Id,添加会报错
                //但是人工配置的数据可能会存在相同的Module ID
                modules = new Dictionary<string, ModuleConfig>();
                foreach (var item in queryResult)
                {
                    modules[item.Key + "!" + item.Platform.ToString()] = item;
                }
            }
            return modules;
        }
        /// <summary>
        /// When moduleConfig is null a new one with a generated id is used. The listed fields are
        /// overwritten from the metadata on every call, and IsInside is set to true so
        /// BuildModuleView always proceeds. Any exception is caught and reported through logger
        /// with true as its second argument, so one failing module does not stop a caller looping
        /// over many; in that case nothing is saved.
        /// </summary>
        public void UpdateModule(ModuleConfig moduleConfig, ModuleMeta moduleMeta, Dictionary<Type, List<EntityViewMeta>> typeMetas, UpdateLogger logger, CancellationToken token)
        {
            Check.NotNull(moduleMeta, "moduleMeta");
            Check.NotNull(logger, "logger");
            Check.NotNull(token, "token");

            try
            {
                if (moduleConfig == null)
                {
                    moduleConfig = this.CreateModuleConfig(moduleMeta);
                }

                var customUrl = this.GetCustomUrl(moduleMeta);

                moduleConfig.EntityType = moduleMeta.EntityType.FullName;
                moduleConfig.Label = moduleMeta.Label;
                moduleConfig.IsInside = true;
                moduleConfig.Platform = this.GetUiPlatform(moduleMeta);
                moduleConfig.CustomUrl = customUrl;
                moduleConfig.IsOnlyAdmin = moduleMeta.IsOnlyAdmin;

                // Views and commands are rebuilt before the save, so their changes go out in the
                // same Save call as the module fields.
                this.BuildModuleView(moduleConfig, moduleMeta, typeMetas, logger);

                RepositoryFactory.Save(moduleConfig);
            }
            catch (Exception ex)
            {
                logger("更新模块[{0}-{1}]失败:{2}".FormatArgs(moduleMeta.Key, moduleMeta.Label, ex.GetExceptionDetail()), true);
            }
        }

        /// <summary>
        /// First collects the entity types related to the module's entity. It then marks existing
        /// views Deleted when their entity is unknown to ClientEntities or not in that related set.
        /// Finally it creates or updates one view per related type and syncs its commands. A
        /// failure while syncing one type's commands is logged, and the loop continues with the
        /// next type.
        /// </summary>
        private void BuildModuleView(ModuleConfig moduleConfig, ModuleMeta moduleMeta, Dictionary<Type, List<EntityViewMeta>> typeMetas, UpdateLogger logger)
        {
            if (!moduleConfig.IsInside)
            {
                return;
            }

            var types = new List<Type>();
            this.ReadChildModule(moduleMeta.EntityType, types, typeMetas);

            foreach (var moduleView in moduleConfig.ModuleViewConfigList)
            {
                var entityMeta = ClientEntities.Find(moduleView.EntityType);
                if (entityMeta == null)
                {
                    moduleView.PersistenceStatus = PersistenceStatus.Deleted;
                }
                else if (!types.Any(p => p == entityMeta.EntityType))
                {
                    moduleView.PersistenceStatus = PersistenceStatus.Deleted;
                }
            }
            foreach (var type in types)
            {
                var moduleView = this.CreateModuleView(moduleConfig, type, typeMetas);
                try
                {
                    if (moduleMeta is WebModuleMeta)
                    {
                        this.UpdateModuleWebCommands(moduleView, type, typeMetas);
                    }
                    else if (moduleMeta is WPFModuleMeta)
                    {
                        this.UpdateModuleWPFCommands(moduleView, type, typeMetas);
                    }
                    // For each custom operation, every command of the view whose key is not a
                    // custom operation name is marked Deleted, and then that operation is
                    // upserted. With no custom operations this block changes nothing.
                    var opertionKeys = moduleMeta.CustomOpertions.Select(p => p.Name).ToList();
                    foreach (var cmdOpertion in moduleMeta.CustomOpertions)
                    {
                        foreach (var delCmd in moduleView.CmdConfigList)
                        {
                            if (!opertionKeys.Contains(delCmd.Key))
                            {
                                delCmd.PersistenceStatus = PersistenceStatus.Deleted;
                            }
                        }


                        UpdateModuleViewCmd(moduleView, cmdOpertion.Name, cmdOpertion.Label, cmdOpertion.IsOnlyAdmin);
                    }
                }
                catch (Exception ex)
                {
                    logger("更新模块[{0}-{1}]命令失败:{2}".FormatArgs(moduleView.Key, moduleView.Label, ex.GetExceptionDetail()), true);
                }
            }
        }

        /// <summary>
        /// Drops commands whose runtime type name is in the query list and appends a Read command.
        /// Existing commands whose key is not among the resulting names are marked Deleted, and
        /// then each resulting command is upserted.
        /// </summary>
        private void UpdateModuleWPFCommands(ModuleViewConfig moduleViewConfig, Type type, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            var commands = this.GetWPFCommands(type, typeMetas);
            var quertyCommands = new string[] { "QueryCommand", "ClearQueryCommand", "" };
            var cmds = commands.Where(p => quertyCommands.Contains(p.RuntimeType.Name) == false).ToList();
            cmds.Add(new WPFCommand { Name = SystemOperationKeys.Read, Label = SystemOperationKeys.Read });

            var newCmds = cmds.Select(p => p.Name);
            foreach (var deleteCmd in moduleViewConfig.CmdConfigList)
            {
                if (!newCmds.Contains(deleteCmd.Key))
                {
                    deleteCmd.PersistenceStatus = PersistenceStatus.Deleted;
                }
            }
            foreach (var cmd in cmds)
            {
                this.UpdateModuleViewCmd(moduleViewConfig, cmd.Name, cmd.Label, cmd.IsOnlyAdmin);
            }
        }

        /// <summary>
        /// Upserts by exact Key match; a new CmdConfig is appended to the view's list. Blank or
        /// whitespace names are ignored, so nothing is added for them.
        /// </summary>
        private void UpdateModuleViewCmd(ModuleViewConfig moduleViewConfig, string cmdName, string cmdLabel, bool isOnlyAdmin)
        {
            if (String.IsNullOrWhiteSpace(cmdName))
            {
                return;
            }

            var cmdSettingConfig = moduleViewConfig.CmdConfigList.FirstOrDefault(p => p.Key == cmdName);

            if (cmdSettingConfig == null)
            {
                cmdSettingConfig = new CmdConfig { Key = cmdName };
                moduleViewConfig.CmdConfigList.Add(cmdSettingConfig);
            }

            cmdSettingConfig.EntityType = cmdName;
            cmdSettingConfig.Label = cmdLabel;
            cmdSettingConfig.IsOnlyAdmin = isOnlyAdmin;
        }

        private IEnumerable<WPFCommand> GetWPFCommands(Type entityType, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            var viewMetas = this.GetViewMetas(entityType, typeMetas);
            // Commands from all WPF view groups are merged; when labels repeat across groups, only
            // the first command with that label is kept.
            var cmds = viewMetas.OfType<WPFEntityViewMeta>().SelectMany(p => p.Commands).Distinct((x, y) => x.Label == y.Label);
            return cmds;
        }

        private IEnumerable<WebCommand> GetWebCommands(Type entityType, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            var viewMetas = this.GetViewMetas(entityType, typeMetas);
            // Same merge as for WPF: commands are de-duplicated by label, keeping the first.
            var cmds = viewMetas.OfType<WebEntityViewMeta>().SelectMany(p => p.Commands).Distinct((x, y) => x.Label == y.Label);
            return cmds;
        }

        /// <summary>
        /// Mirrors the WPF variant, but excludes query commands by ClassName instead of runtime
        /// type name.
        /// </summary>
        private void UpdateModuleWebCommands(ModuleViewConfig moduleViewConfig, Type type, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            var commands = this.GetWebCommands(type, typeMetas);
            var queryCommonds = new string[]
            {
                "CYVIVO.cmd.ExecuteQuery", "CYVIVO.cmd.ClearCondition", "CYVIVO.Web.Rbac.Query.Commands.SaveQueryCommand", "CYVIVO.cmd.ResetCondition"
            };
            var cmds = commands.Where(p => queryCommonds.Contains(p.ClassName) == false).ToList();
            cmds.Add(new WebCommand { Name = SystemOperationKeys.Read, Label = SystemOperationKeys.Read });
            var newCmds = cmds.Select(p => p.Name);
            foreach (var deleteCmd in moduleViewConfig.CmdConfigList)
            {
                if (!newCmds.Contains(deleteCmd.Key))
                {
                    deleteCmd.PersistenceStatus = PersistenceStatus.Deleted;
                }
            }
            foreach (var cmd in cmds)
            {
                this.UpdateModuleViewCmd(moduleViewConfig, cmd.Name, cmd.Label, cmd.IsOnlyAdmin);
            }
        }

        /// <summary>
        /// Uses the preloaded map when the type is present. On a miss it generates the metadata
        /// afresh without storing it, so repeated misses regenerate each time.
        /// </summary>
        private List<EntityViewMeta> GetViewMetas(Type entityType, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            if (typeMetas.TryGetValue(entityType, out var metas))
            {
                return metas;
            }
            return this.GenerateEntityViewMetas(entityType);
        }

        /// <summary>
        /// A view is identified by the entity type's qualified name. Its label comes from the view
        /// meta whose group is "ListView", falling back to the type's simple name when there is
        /// none.
        /// </summary>
        private ModuleViewConfig CreateModuleView(ModuleConfig moduleConfig, Type type, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            var moduleViewKey = type.GetQualifiedName();
            var moduleView = moduleConfig.ModuleViewConfigList.FirstOrDefault(p => p.Key == moduleViewKey);

            if (moduleView == null)
            {
                moduleView = new ModuleViewConfig { Key = moduleViewKey };
                moduleConfig.ModuleViewConfigList.Add(moduleView);
            }

            moduleView.EntityType = type.FullName;
            moduleView.Label = this.GetViewMetas(type, typeMetas).FirstOrDefault(p => p.ViewGroup == "ListView")?.Label ?? type.Name;
            return moduleView;
        }

        /// <summary>
        /// Depth-first walk that adds the type, then types whose view metas have this type as
        /// aggregate root, then types listing it among their AuthorizeNodes, then its child
        /// property types that have an AttachType. The result list doubles as the visited set:
        /// ComputeChild recurses only into types not yet in it, so cycles terminate and each type
        /// appears once, parents before the types found from them.
        /// </summary>
        private void ReadChildModule(Type type, List<Type> result, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            result.Add(type);

            var childs = typeMetas.Where(p => p.Value.Any(q => q.EntityMeta.AggtRoot.EntityType == type)).Select(p => p.Key).ToList();
            ComputeChild(childs, result, typeMetas);

            var authorizeNodes = typeMetas.Where(p => p.Value.Any(q => q.AuthorizeNodes.Contains(type))).Select(p => p.Key).ToList();
            ComputeChild(authorizeNodes, result, typeMetas);

            // Child properties can only be read from view metas in the map, so an unmapped type
            // contributes no children.
            if (typeMetas.ContainsKey(type) == false)
            {
                return;
            }
            var childrenTypes = typeMetas[type].SelectMany(p => p.ChildrenProperties).Where(p => p.AttachType != null).Select(p => p.PropertyMeta.ChildType.EntityType).Distinct().ToList();
            ComputeChild(childrenTypes, result, typeMetas);
        }

        private void ComputeChild(List<Type> childs, List<Type> result, Dictionary<Type, List<EntityViewMeta>> typeMetas)
        {
            foreach (var entityType in childs)
            {
                if (result.Contains(entityType) == false)
                {
                    this.ReadChildModule(entityType, result, typeMetas);
                }
            }
        }

        /// <summary>
        /// Web modules use their Url and WPF modules the qualified name of their custom UI type. A
        /// module that is not custom UI, or is of neither kind, gets an empty string.
        /// </summary>
        private String GetCustomUrl(ModuleMeta moduleMeta)
        {
            if (moduleMeta.IsCustomUI)
            {
                if (moduleMeta is WebModuleMeta)
                {
                    return (moduleMeta as WebModuleMeta).Url;
                }
                else if (moduleMeta is WPFModuleMeta)
                {
                    return (moduleMeta as WPFModuleMeta).CustomUI.GetQualifiedName();
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Only Key and the id are set here; UpdateModule fills in every other field.
        /// </summary>
        private ModuleConfig CreateModuleConfig(ModuleMeta moduleMeta)
        {
            var moduleConfig = new ModuleConfig
            {
                Key = moduleMeta.Key
            };
            moduleConfig.GenerateId();
            return moduleConfig;
        }

        /// <summary>
        /// Any module that is not a WebModuleMeta is treated as WPF.
        /// </summary>
        public Platform GetUiPlatform(CYVIVO.MetaModel.ModuleMeta moduleMeta)
        {
            var platform = Platform.WPF;
            if (moduleMeta is WebModuleMeta)
            {
                platform = Platform.Web;
            }
            return platform;
        }
    }
}
