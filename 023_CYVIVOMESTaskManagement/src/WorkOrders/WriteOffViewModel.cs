/*
 * A root view model with one parameter, the write-off date.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    /// <summary>
    /// 冲销参数
    /// </summary>
    [Serializable]
    [RootEntity]
    public class WriteOffViewModel : ViewModel
    {
        #region Property
        /// <summary>
        /// 冲销日期
        /// </summary>
        [Label("冲销日期")]
        public static readonly Property<DateTime> WriteOffDateProperty = P<WriteOffViewModel>.Register(e => e.WriteOffDate);
        /// <summary>
        /// The value lives in the managed WriteOffDateProperty and is read and written through
        /// GetProperty and SetProperty, with no backing field.
        /// </summary>
        public DateTime WriteOffDate
        {
            get { return GetProperty(WriteOffDateProperty); }
            set { SetProperty(WriteOffDateProperty, value); }
        }
        #endregion
    }
}
