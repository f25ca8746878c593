/*
 * Configures SmomFeishuApiLog for storage by mapping all of its properties to table
 * SMOM_FEISHU_API_LOG and turning on EnableInvOrg and EnablePhantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.FeiShu.Trancefer.Category;
using CYVIVO.FeiShu.Trancefer.Trancefers;

namespace CYVIVO.FeiShu.Trancefer.Log
{
    ///<summary>
    ///SMOM回传飞书多维表格接口日志表配置
    ///</summary>
    public partial class SmomFeishuApiLogConfig : EntityConfig<SmomFeishuApiLog>
    {
	    ///<summary>
        ///配置元数据
        ///</summary>
        protected override void ConfigMeta()
        {
			Meta.MapTable("SMOM_FEISHU_API_LOG").MapAllProperties();
			
			Meta.EnableInvOrg();
			
			Meta.EnablePhantoms();
			
        }
    }
}
