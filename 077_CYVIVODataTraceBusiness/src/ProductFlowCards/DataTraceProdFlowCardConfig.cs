/*
 * Maps the production flow card to table DTRC_FLOW_CARD with every registered property mapped,
 * indexes the trace main data id column, and calls Meta.EnableInvOrg().
 */
namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    using CYVIVO.MetaModel;

    /// <summary>
    ///     生产流转卡配置文件
    /// </summary>
    internal class DataTraceProdFlowCardConfig : EntityConfig<DataTraceProdFlowCard>
    {
        /// <summary>
        ///     配置元模型（必须实现）
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_FLOW_CARD")
                .MapAllProperties();

            Meta.Property(DataTraceProdFlowCard.TraceMainDataIdProperty)
                .ColumnMeta.HasIndex();

            Meta.EnableInvOrg();
        }
    }
}
