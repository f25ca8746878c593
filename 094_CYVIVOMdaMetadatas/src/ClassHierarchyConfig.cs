/*
 * Turns on tree support for ClassHierarchy, which the controller relies on when it calls
 * SetTreePId on rows.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Reflection;

namespace CYVIVO.Mda.Metadatas
{
    class ClassHierarchyConfig : EntityConfig<ClassHierarchy>
    {
        protected override void ConfigMeta()
        {
            Meta.SupportTree();
        }
    }
}
