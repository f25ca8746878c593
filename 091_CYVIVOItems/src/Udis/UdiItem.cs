/*
 * UDI product entity whose GS1 prefix OrgCodeSeq is filled in by UdiItemController.BuildUdiItems
 * from OrgCode and OrgSeqNumber; the property does not compute it. That controller also trims
 * OrgCode in place and looks up stored items by OrgCodeSeq. The entity is mapped to UDI_ITEM with
 * phantoms enabled and is displayed by its GS1 code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items.Udis;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--UDI产品：按厂商识别代码与产品编号组成 GS1 编码前缀
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("UDI产品")]
    [DisplayMember(nameof(OrgCodeSeq))]
    [Serializable]
    public class UdiItem : DataEntity
    {
        /// <summary>
        ///  品牌 Property
        /// </summary>
        [Label("品牌")]
        public static readonly Property<String> BrandProperty = P<UdiItem>.Register(e => e.Brand);
        /// <summary>
        /// 品牌
        /// </summary>
        public String Brand
        {
            get { return GetProperty(BrandProperty); }
            set { SetProperty(BrandProperty, value); }
        }

        /// <summary>
        ///  组织代码 Property
        /// </summary>
        [Label("组织代码")]
        [Required]
        public static readonly Property<String> OrgCodeProperty = P<UdiItem>.Register(e => e.OrgCode);
        /// <summary>
        /// 组织代码（厂商识别代码）
        /// </summary>
        public String OrgCode
        {
            // Besides this Required rule, BuildUdiItems rejects a code that is empty after
            // trimming. It also rejects a code of 12 or more characters, because at least one
            // digit of the product number must fit.
            get { return GetProperty(OrgCodeProperty); }
            set { SetProperty(OrgCodeProperty, value); }
        }

        /// <summary>
        ///  产品编号 Property
        /// </summary>
        [Label("产品编号")]
        public static readonly Property<int> OrgSeqNumberProperty = P<UdiItem>.Register(e => e.OrgSeqNumber);
        /// <summary>
        /// 产品编号
        /// </summary>
        public int OrgSeqNumber
        {
            // BuildUdiItems rejects negative values and pads the number with leading zeros to fill
            // the characters left after OrgCode.
            get { return GetProperty(OrgSeqNumberProperty); }
            set { SetProperty(OrgSeqNumberProperty, value); }
        }

        /// <summary>
        ///  GS1编码 Property
        /// </summary>
        [Label("GS1编码")]
        public static readonly Property<String> OrgCodeSeqProperty = P<UdiItem>.Register(e => e.OrgCodeSeq);
        /// <summary>
        /// GS1编码：组织代码加补零的产品编号，共 12 位
        /// </summary>
        public String OrgCodeSeq
        {
            // Example: OrgCode 1234567 and OrgSeqNumber 56 give 1234567 followed by 00056, that is
            // 123456700056. The setter is public, so a value assigned here directly does not go
            // through those checks.
            get { return GetProperty(OrgCodeSeqProperty); }
            set { SetProperty(OrgCodeSeqProperty, value); }
        }

        /// <summary>
        ///  机器型号 Property
        /// </summary>
        [Label("机器型号")]
        public static readonly Property<String> UdiModelProperty = P<UdiItem>.Register(e => e.UdiModel);
        /// <summary>
        /// 机器型号
        /// </summary>
        public String UdiModel
        {
            // A free string, not a reference to the UdiModel entity.
            get { return GetProperty(UdiModelProperty); }
            set { SetProperty(UdiModelProperty, value); }
        }

        /// <summary>
        ///  语言 Property
        /// </summary>
        [Label("语言")]
        public static readonly Property<Language> LanguageProperty = P<UdiItem>.Register(e => e.Language);
        /// <summary>
        /// 语言
        /// </summary>
        public Language Language
        {
            // Language is registered without a default, so an unset value reads as CHS (0).
            get { return GetProperty(LanguageProperty); }
            set { SetProperty(LanguageProperty, value); }
        }
    }

    /// <summary>
    /// UDI产品配置
    /// </summary>
    internal class UdiItemConfig : EntityConfig<UdiItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("UDI_ITEM").MapAllProperties();
            // Phantoms are enabled here, as for Unit and UdiModel.
            Meta.EnablePhantoms();
        }
    }
}
