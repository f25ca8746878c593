using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.CSM;
using CYVIVO.LogData;
using CYVIVO.Tech;
using CYVIVO.Core;

namespace CYVIVO.MES.MarketPieceworks
{
    internal class MarketPieceworkConfig : EntityConfig<MarketPiecework>
    {


        protected override void ConfigMeta()
        {
            // This maps to the table Market_Piecework. The Remark column is limited to 1000
            // characters, so longer remarks will not fit the column.
            this.Meta.MapTable("Market_Piecework").MapAllProperties();
            this.Meta.Property(MarketPiecework.RemarkProperty).ColumnMeta.HasLength(1000);
            // Phantom support is enabled. Inventory-organisation handling is left at its default
            // here.
            this.Meta.EnablePhantoms();
        }
    }
}
