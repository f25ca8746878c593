using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.MES.FeedingLists.ViewModels
{
    /// <summary>
    /// 视图模型：设备料站表管理（料站表导入解析的界面数据）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备料站表管理")]
    public class EquipFeedingListManageViewModel : ViewModel
    {
    }
}
