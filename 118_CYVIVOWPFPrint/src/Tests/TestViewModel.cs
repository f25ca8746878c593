/*
 * Holds the input for the test dialog: a required name plus references to a PrintTemplate and a
 * PrintConfig. Each reference is stored as an Id property, and an entity property is registered
 * against that Id. The dialog validates this model for saving and then passes Name, Template and
 * Config on to create a test print task.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Wpf.Print.Tests
{
    /// <summary>
    /// 测试添加打印视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("测试添加打印任务")]
    public class TestViewModel : ViewModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<TestViewModel>.Register(e => e.Name);
        /// <summary>
        /// NameProperty carries Required, so the Save validation in the dialog reports a missing
        /// name.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 模板
        /// </summary>
        [Label("模板")]
        public static readonly IRefIdProperty TemplateIdProperty = P<TestViewModel>.RegisterRefId(e => e.TemplateId);
        /// <summary>
        /// The getter casts GetRefId's result to double, so the Id is read back as a double.
        /// </summary>
        public double TemplateId
        {
            get { return (double)this.GetRefId(TemplateIdProperty); }
            set { this.SetRefId(TemplateIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef ties Template to TemplateIdProperty, pairing the template entity with that
        /// Id property.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> TemplateProperty = P<TestViewModel>.RegisterRef(e => e.Template, TemplateIdProperty);
        public PrintTemplate Template
        {
            get { return GetRefEntity(TemplateProperty); }
            set { SetRefEntity(TemplateProperty, value); }
        }

        /// <summary>
        /// 打印配置
        /// </summary>
        [Label("打印配置")]
        public static readonly IRefIdProperty ConfigIdProperty = P<TestViewModel>.RegisterRefId(e => e.ConfigId);
        public double ConfigId
        {
            get { return (double)this.GetRefId(ConfigIdProperty); }
            set { this.SetRefId(ConfigIdProperty, value); }
        }
        /// <summary>
        /// ConfigProperty is paired with ConfigIdProperty in the same way that Template is paired
        /// with its Id.
        /// </summary>
        public static readonly RefEntityProperty<PrintConfig> ConfigProperty = P<TestViewModel>.RegisterRef(e => e.Config, ConfigIdProperty);
        public PrintConfig Config
        {
            get { return GetRefEntity(ConfigProperty); }
            set { SetRefEntity(ConfigProperty, value); }
        }
    }
}
