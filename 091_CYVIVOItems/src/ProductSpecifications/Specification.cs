/*
 * Plain code-and-name entity for a specification. ProductSpecificationDetail references it and
 * ProductSpecificationController fetches it by id. DisplayMember makes Name the text shown when a
 * Specification appears as a reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 规格
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("规格")]
    [DisplayMember(nameof(Name))]
    public class Specification : DataEntity
    {
        /// <summary>
        /// Neither Code nor Name is marked Required, unlike in Unit, so either one can be empty.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Specification>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Specification>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class SpecificationConfig : EntityConfig<Specification>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
