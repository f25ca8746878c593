/*
 * Holds three settings for an MRP calculation (project name, deadline and a sync flag) as
 * observable properties whose getters and setters go through the ObservableObject base instead of
 * fields. They parallel the name, deadline and sync values of MrpCalculateViewModel, but nothing
 * here links the two.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{
    [Serializable]
    public class MrpCalculateViewModelDataSetting : ObservableObject
    {
        /// <summary>
        /// MRP方案名称
        /// </summary>
        public string MrpProjectName
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// MRP计算截止日期
        /// </summary>
        public DateTime MrpDeadline
        {
            get { return GetProperty<DateTime>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// 同步MRP供应数据
        /// </summary>
        public bool IsSync
        {
            get { return GetProperty<bool>(); }
            set { SetProperty(value); }
        }
    }
}
