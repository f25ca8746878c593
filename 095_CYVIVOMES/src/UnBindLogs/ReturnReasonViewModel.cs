/*
 * Declares a serializable root entity keyed by a double with two string properties, code and name.
 * Each property is registered once as a static managed property, and its getter and setter read
 * and write through GetProperty and SetProperty. DisplayMember makes Name the text shown for an
 * instance.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.UnBindLogs
{
    [Serializable]
    [RootEntity]
    [Label("生产退料原因视图模型")]
    [DisplayMember("Name")]
    public class ReturnReasonViewModel : Entity<double>
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ReturnReasonViewModel>.Register(e => e.Code);
        /// <summary>
        /// The value lives in the entity's managed-property storage under CodeProperty, not in a C#
        /// field.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ReturnReasonViewModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }
}
