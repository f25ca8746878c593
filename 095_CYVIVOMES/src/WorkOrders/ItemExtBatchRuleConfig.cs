/*
 * Configures metadata for the WorkOrder entity, marking WoWipBatchExt.AttacWoWipBatchProperty with
 * DontMapColumn so it is kept out of column mapping.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WorkOrders
{
    #region WoQcItemRuleConfigDetail

    internal class ItemExtBatchRuleConfig : EntityConfig<WorkOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.Property(WoWipBatchExt.AttacWoWipBatchProperty).DontMapColumn();
        }
    }

    #endregion
}
