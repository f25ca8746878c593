/*
 * View model for the prompt that confirms assignment; the constructor sets Tips to a localized
 * question about auto-assigning the selected shipment details.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.ViewModels;

namespace CYVIVO.WMS.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("分配明细确认视图")]
    public partial class AssignDetailViewModel : ViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AssignDetailViewModel()
        {
            this.Tips = "是否自动分配选中的发运单明细？".L10N();
        }
    }
}
