/*
 * Maps every SmomFeishuSyncLog property to table SMOM_FEISHU_SYNC_LOG and turns on EnableInvOrg
 * and EnablePhantoms for that entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.FeiShu.Trancefer.Category;

namespace CYVIVO.FeiShu.Trancefer.Log
{
    ///<summary>
    ///SMOM回传飞书多维表格同步日志表配置
    ///</summary>
    public partial class SmomFeishuSyncLogConfig : EntityConfig<SmomFeishuSyncLog>
    {
	    ///<summary>
        ///配置元数据
        ///</summary>
        protected override void ConfigMeta()
        {
			Meta.MapTable("SMOM_FEISHU_SYNC_LOG").MapAllProperties();
			
			Meta.EnableInvOrg();
			
			Meta.EnablePhantoms();
			
        }
    }
}
