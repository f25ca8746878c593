/*
 * Sets up the persistence metadata of FeishuTableRecord, the parent of the field-value rows, by
 * mapping it to SMOM_FEISHU_TABLE_RECORD and enabling the same two framework features.
 */
using CYVIVO.MetaModel;
using System.CodeDom.Compiler;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// FeishuTableRecord配置
    /// </summary>
    internal class FeishuTableRecordConfig : EntityConfig<FeishuTableRecord>
    {
        #region EntityConfig成员

        protected override void ConfigMeta()
        {
            Meta.MapTable("SMOM_FEISHU_TABLE_RECORD").MapAllProperties();

            // 开启库存组织
            Meta.EnableInvOrg();

            // 开启幻影字段支持
            Meta.EnablePhantoms();
        }

        #endregion
    }
}
