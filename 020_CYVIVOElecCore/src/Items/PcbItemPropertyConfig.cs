/*
 * Maps PcbItemProperty to table ITEM_PCB_PRO with a column for each registered property, and
 * enables phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;



namespace CYVIVO.Elec.Core.Items
{
    /// <summary>
    /// PCB物料属性表
    /// </summary>
    internal class PcbItemPropertyConfig : EntityConfig<PcbItemProperty>
    {
        #region ConfigMeta
        /// <summary>
        /// ConfigMeta
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("ITEM_PCB_PRO").MapAllProperties();

            Meta.EnablePhantoms();

        }
        #endregion
    }
}
