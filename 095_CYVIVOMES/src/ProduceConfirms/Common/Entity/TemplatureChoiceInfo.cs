/*
 * A view model that holds one string Value, registered as a managed property and named as the
 * display member, so a list of these objects shows each row by its Value. The label marks the
 * entity as a temperature choice.
 */
using System;
using System.Xml.Serialization;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MES.ProduceConfirms.Common.Entity
{
    #region 温度选择

    /// <summary>
    /// 温度选择
    /// </summary>
    [Serializable()]
    [RootEntity()]
    [Label("温度选择")]
    [DisplayMember("Value")]
    public class TemplatureChoiceInfo : ViewModel
    {
        ///<summary>
        ///值
        ///</summary>
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<TemplatureChoiceInfo>.Register<string>(e => e.Value);
        ///<summary>
        ///值
        ///</summary>
        public string Value
        {
            // Reads from the framework's property store keyed by ValueProperty, because the class
            // has no backing field.
            get { return this.GetProperty(ValueProperty); }
            set { this.SetProperty(ValueProperty, value); }
        }

    }
    #endregion
}
