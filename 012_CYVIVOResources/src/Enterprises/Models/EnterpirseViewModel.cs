/*
 * Defines an enterprise model with a double-typed key and two registered string properties, code
 * and name. Their CLR accessors read and write through the static descriptors. Unlike the cost
 * center and position entities, it derives from Entity<double> directly rather than from
 * DataEntity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Enterprises.Models
{
    /// <summary>
    /// 企业模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("企业模型")]
    public class EnterpirseViewModel : Entity<double>
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<EnterpirseViewModel>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EnterpirseViewModel>.Register(e => e.Name);

        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty,value); }
        }
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty,value); }
        }
    }
}
