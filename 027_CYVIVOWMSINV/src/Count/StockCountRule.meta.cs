/*
 * Maps the rule entity to table INV_STOCK_COUNT_RULE, maps all of its properties, and enables
 * phantoms.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.Linq.Expressions;

namespace CYVIVO.WMS.INV.Count
{
    internal class StockCountRuleConfig : EntityConfig<StockCountRule>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INV_STOCK_COUNT_RULE").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
