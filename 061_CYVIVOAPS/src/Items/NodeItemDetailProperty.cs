/*
 * Attaches a list of ProcessTechRNodeItem to ItemPlanEx as an extension property declared outside
 * the entity class. The static get and set helpers read and write it through the entity's property
 * store under the name NodeItemList, and the nested config keeps the list out of column mapping.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Items
{
    [CompiledPropertyDeclarer]
    public class NodeItemDetailProperty
    {
        /// <summary>
        /// Extension list on ItemPlanEx, registered under the name NodeItemList.
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessTechRNodeItem>> NodeItemListProperty = P<ItemPlanEx>.RegisterExtensionList<EntityList<ProcessTechRNodeItem>>("NodeItemList",typeof(NodeItemDetailProperty));
        public static EntityList<ProcessTechRNodeItem> GetNodeItemList(ItemPlanEx me)
        {
            return me.GetProperty(NodeItemListProperty);
        }
        public static void SetNodeItemList(ItemPlanEx me, EntityList<ProcessTechRNodeItem> value)
        {
            me.SetProperty(NodeItemListProperty, value);
        }

        internal class ItemExtCategoryListPropertyConfig : EntityConfig<ItemPlanEx>
        {
            protected override void ConfigMeta()
            {
                // Excludes the list from column mapping, so it gets no column in the table mapped
                // for ItemPlanEx.
                Meta.Property(NodeItemDetailProperty.NodeItemListProperty).DontMapColumn();
            }
        }
    }
}
