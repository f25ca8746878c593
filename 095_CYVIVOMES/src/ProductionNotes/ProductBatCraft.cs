using Newtonsoft.Json;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// Root entity used to list and query product batch craft cards through
    /// ProductBatCraftCriteria; it adds no members to ProductBatchCraft.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label(@"产品批次工艺")]
    [ConditionQueryType(typeof(ProductBatCraftCriteria))]
    public class ProductBatCraft : ProductBatchCraft
    {
        /// <summary>
        /// Initialize an instance of <see cref="ProductBatCraft"/>.
        /// <para>NOTE: This method IS generated.</para>
        /// </summary>
        public ProductBatCraft() { }
    }

    internal class ProductBatCraftConfig : EntityConfig<ProductBatCraft>
    {
        /// <summary>
        /// <para>NOTE: This method IS generated.</para>
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps onto table PROD_BAT_CRAFT; the property below is then excluded from that
            // mapping.
            this.Meta
                .MapTable("PROD_BAT_CRAFT")
                .MapAllProperties();

            // BEGIN USER CODE

            this.Meta
                .Property(ProductBatchCraft.IsFirstProperty).DontMapColumn();

            // END USER CODE
            this.Meta.EnablePhantoms();
        }
    }
}
