/*
 * Root view model exposing a workflow activity's id and name as registered managed properties;
 * each CLR property reads and writes through its static Property field instead of a backing field.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.ViewModels
{
    /// <summary>
    /// 节点元数据对象
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ActivityViewModel : ViewModel
    {
        /// <summary>
        /// 节点ID.
        /// </summary>
        public static readonly Property<string> ActivityIdProperty = P<ActivityViewModel>.Register(e => e.ActivityId);
        public string ActivityId
        {
            get { return GetProperty(ActivityIdProperty); }
            set { SetProperty(ActivityIdProperty, value); }
        }
        /// <summary>
        /// The Label attribute gives the name property its display caption; the id property has
        /// none.
        /// </summary>
        [Label("节点名称")]
        public static readonly Property<string> ActivityNameProperty = P<ActivityViewModel>.Register(e => e.ActivityName);

        public string ActivityName
        {
            get { return GetProperty(ActivityNameProperty); }
            set { SetProperty(ActivityNameProperty, value); }
        }
    }
}
