/*
 * Sets up the persistence metadata of FeishuTableFieldValue by binding it to the
 * SMOM_FEISHU_FIELD_VALUE table and enabling two framework features on the same Meta.
 */
using CYVIVO.MetaModel;
using System.CodeDom.Compiler;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// FeishuTableFieldValue配置
    /// </summary>
    internal class FeishuTableFieldValueConfig : EntityConfig<FeishuTableFieldValue>
    {
        #region EntityConfig成员

        protected override void ConfigMeta()
        {
            Meta.MapTable("SMOM_FEISHU_FIELD_VALUE").MapAllProperties();

            // 开启库存组织
            Meta.EnableInvOrg();

            // 开启幻影字段支持
            Meta.EnablePhantoms();
        }

        #endregion
    }
}
