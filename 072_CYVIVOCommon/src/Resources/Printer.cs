/*
 * Declares the Printer root entity, displayed by its Name; Name is a registered managed property
 * stored through GetProperty and SetProperty rather than a backing field.
 */
using System;
using System.Xml.Serialization;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Resources
{
    #region entityPrinter

    /// <summary>
    /// 打印机
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    public partial class Printer : StringEntity
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        [Label("打印机名称")]
        public static readonly Property<string> NameProperty = P<Printer>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
    }

    #endregion
}
