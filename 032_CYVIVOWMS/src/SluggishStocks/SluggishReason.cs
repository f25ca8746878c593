/*
 * Defines the sluggish-reason lookup entity, which holds a code and a name and shows the name as
 * its display member. Its config maps the entity to table WMS_Sluggish_Reason with all properties
 * mapped and phantoms enabled.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.MetaModel;
using System.Linq.Expressions;



namespace CYVIVO.WMS.SluggishStocks
{
    /// <summary>
    /// 呆滞原因配置表
    /// </summary>
    [Serializable]
    [CriteriaQuery]
    [DisplayMember("Name")]
    [Label("呆滞原因配置表")]
    [RootEntity]
    public class SluggishReason : DataEntity
    {
        /// <summary>
        /// Code is marked NotDuplicate; Name carries no such attribute.
        /// </summary>
        [NotDuplicate]
        [Label("代码")]
        public static readonly Property<string> CodeProperty = P<SluggishReason>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set { SetProperty(CodeProperty, value); } }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SluggishReason>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set { SetProperty(NameProperty, value); } }
    }

    class SluggishReasonConfig : EntityConfig<SluggishReason>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps both Code and Name without any per-property setup.
            Meta.MapTable("WMS_Sluggish_Reason").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
