/*
 * Holds the stored ASN-creation setting as two flags and a free text field. Each is backed by a
 * registered property, so the framework reads and writes values through GetProperty and
 * SetProperty. The constructor turns the delivery-detail flag on, which matches the default
 * declared by CreateAsnConfig. Display builds a summary from the flags, and delivery details take
 * precedence.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Portal.PO.Configs
{

    /// <Model>
    ///   <Entity name="CreateAsnConfigValue" displayMember="CreateAsnDeliveryDtlProperty" baseType="ConfigValue" label="创建ASN单的送货明细或收货明细配置" rootEntity="true">
    ///     <Property name="CreateAsnDeliveryDtl" type="bool" defaultValue="true" label="送货明细" />
    ///     <Property name="CreateAsnDtl" type="bool" label="收货明细" />
    ///     <Property name="EditorDisplay" type="string" label="配置默认生成" />
    ///   </Entity>
    /// </Model>
    [Serializable]
    [RootEntity]
    [Label("创建ASN单的送货明细或收货明细配置")]
    [DisplayMember("CreateAsnDeliveryDtlProperty")]
    public class CreateAsnConfigValue : ConfigValue
    {
        public CreateAsnConfigValue()
            : base()
        {
            // A new value starts with delivery details selected, so a freshly created setting
            // agrees with CreateAsnConfig's default instance before anything is loaded into it.
            this.CreateAsnDeliveryDtl = true;

        }


        /// <summary>
        /// CreateAsnDeliveryDtl属性定义
        /// </summary>		
        [Label("送货明细")]
        public static readonly Property<bool> CreateAsnDeliveryDtlProperty = P<CreateAsnConfigValue>.Register(e => e.CreateAsnDeliveryDtl);

        public bool CreateAsnDeliveryDtl
        {
            get { return GetProperty(CreateAsnDeliveryDtlProperty); }
            set { SetProperty(CreateAsnDeliveryDtlProperty, value); }
        }
        /// <summary>
        /// CreateAsnDtl属性定义
        /// </summary>		
        [Label("收货明细")]
        public static readonly Property<bool> CreateAsnDtlProperty = P<CreateAsnConfigValue>.Register(e => e.CreateAsnDtl);

        public bool CreateAsnDtl
        {
            get { return GetProperty(CreateAsnDtlProperty); }
            set { SetProperty(CreateAsnDtlProperty, value); }
        }
        /// <summary>
        /// EditorDisplay属性定义
        /// </summary>		
        [Label("配置默认生成")]
        public static readonly Property<String> EditorDisplayProperty = P<CreateAsnConfigValue>.Register(e => e.EditorDisplay);

        public String EditorDisplay
        {
            get { return GetProperty(EditorDisplayProperty); }
            set { SetProperty(EditorDisplayProperty, value); }
        }

        public override string Display()
        {
            // When delivery details are on, this branch wins, so its text always ends in True.
            // Only when that flag is off does the receipt-detail flag decide the text: with both
            // flags false, the result is the receipt-detail label followed by False.
            if (this.CreateAsnDeliveryDtl)
                return "默认生成送货明细:" + this.CreateAsnDeliveryDtl.ToString();
          
            return "默认生成收货明细:" + this.CreateAsnDtl.ToString();
        }
    }
}
