/*
 * Overlays module metadata stored in the database onto a WPFModuleMeta in place. CompareModuleMeta
 * first copies the module-level fields, resolving stored type names into Type objects. It then
 * walks the database's custom operations and merges each one into the module's CustomOpertions
 * list by key, updating the label of a match or appending a new operation.
 */
using CYVIVO.MetaModel;
using System.Linq;

namespace CYVIVO.Mda.Metadatas.Modules
{
    public class MetadatasComparision
    {
        public MetadatasComparision() { }
        /// <summary>
        /// 处理模块
        /// </summary>
        /// <param name="databaseMeta"></param>
        /// <param name="moduleMeta"></param>
        public void CompareModuleMeta(ModuleMetadata databaseMeta, WPFModuleMeta moduleMeta)
        {
            Check.NotNull(databaseMeta, nameof(databaseMeta));
            Check.NotNull(moduleMeta, nameof(moduleMeta));

            moduleMeta.AggtBlocksName = databaseMeta.AggtBlocksName;
            moduleMeta.Label = databaseMeta.Name;
            // Type.GetType yields null for a name it can't resolve, which leaves the property
            // null.
            moduleMeta.CustomUI = System.Type.GetType(databaseMeta.CustomUi);
            moduleMeta.BlocksTemplate = System.Type.GetType(databaseMeta.Template);
            moduleMeta.EntityType = System.Type.GetType(databaseMeta.EntityType);
            moduleMeta.IsFullScreen = databaseMeta.IsFullScreen;
            moduleMeta.TryAutoLoadData = databaseMeta.TryAutoLoadData;
            moduleMeta.IsOnlyAdmin = databaseMeta.IsOnlyAdmin;
            moduleMeta.ViewGroup = databaseMeta.ViewGroup;
            //读取数据库中自定义的所有命令
            foreach (var getModuleMeta in databaseMeta.CustomOperationList)
            {
                this.CompareModuleOperationMeta(moduleMeta, getModuleMeta);
            }
        }

        /// <summary>
        /// 处理自定义命令
        /// </summary>
        /// <param name="moduleMeta"></param>
        /// <param name="databaseMeta"></param>
        private void CompareModuleOperationMeta(WPFModuleMeta moduleMeta, ModuleOperationMetadata databaseMeta)
        {
            // Matching compares operation Name with the stored Key. If the database lists one key
            // twice, the first pass appends it and the second finds that entry and overwrites its
            // label, so the later label wins.
            var operational = moduleMeta.CustomOpertions.FirstOrDefault(f => f.Name == databaseMeta.Key);
            if (operational != null)
            {
                operational.Label = databaseMeta.Name;
            }
            else
            {
                moduleMeta.CustomOpertions.Add(new ModuleOperation() { Name = databaseMeta.Key, Label = databaseMeta.Name });
            }
        }
    }
}
