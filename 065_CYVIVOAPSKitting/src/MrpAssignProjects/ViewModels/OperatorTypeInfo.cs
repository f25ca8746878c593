/*
 * Carries one enum entry as an int value and its name, in a ViewModel displayed by Name.
 */
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignProjects.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("操作运算符枚举值信息")]
    [DisplayMember(nameof(Name))]
    public class OperatorTypeInfo : ViewModel
    {
        /// <summary>
        /// 枚举值
        /// </summary>
        [Label("枚举值")]
        public static readonly Property<int> ValueProperty = P<OperatorTypeInfo>.Register(e => e.Value);
        /// <summary>
        /// Holds the same two parts as a row of MrpAssignProjectService.GetOperatorTypeLabel, but
        /// keeps the value as an int instead of text.
        /// </summary>
        public int Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 枚举名
        /// </summary>
        [Label("枚举名")]
        public static readonly Property<string> NameProperty = P<OperatorTypeInfo>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }


    }
}
