/*
 * Maps the line-selection entity, a WipResource subclass that adds no members, to table
 * RES_WIP_SCHE with all its properties, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Employees
{
    internal class ProcessWipResourceSelectConfig : EntityConfig<ProcessWipResourceSelect>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_WIP_SCHE").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
