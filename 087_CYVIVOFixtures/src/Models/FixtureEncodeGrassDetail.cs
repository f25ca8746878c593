/*
 * Defines a grass-wire detail row belonging to a fixture encode, holding grass model, gram weight
 * and remark. It adds read-only view properties that pull model, aperture, diameter, hole-count
 * and fixture-type data through the FixtureEncode reference. The config class requires grass
 * model, gram weight and encode id to be unique together, maps all properties to the
 * EMS_ENCODE_MODEL table and widens the remark column.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Fixtures.Enums;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Threading;
using CYVIVO.Core.FixtureAccounts;

namespace CYVIVO.Fixtures.Models
{
    /// <summary>
    /// 工治具编码（生产）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工治具编码（生产草丝）")]
    public class FixtureEncodeGrassDetail : DataEntity
    {
        #region 属性
        //工治具编码Id
        public static readonly IRefIdProperty FixtureEncodeIdProperty = P<FixtureEncodeGrassDetail>.RegisterRefId(e => e.FixtureEncodeId, ReferenceType.Tight);
        /// <summary>
        /// This id and the FixtureEncode reference below are registered as a pair, so this double
        /// is the stored link to the parent encode.
        /// </summary>
        public double FixtureEncodeId
        {
            get { return (double)GetRefId(FixtureEncodeIdProperty); }
            set { SetRefId(FixtureEncodeIdProperty, value); }
        }
        //引用工治具编码
        public static readonly RefEntityProperty<FixtureEncode> FixtureEncodeProperty = P<FixtureEncodeGrassDetail>.RegisterRef(e => e.FixtureEncode, FixtureEncodeIdProperty);
        /// <summary>
        /// 工治具编码
        /// </summary>
        public FixtureEncode FixtureEncode
        {
            // Getting or setting the entity goes through the same reference registration as
            // FixtureEncodeId.
            get { return GetRefEntity(FixtureEncodeProperty); }
            set { SetRefEntity(FixtureEncodeProperty, value); }
        }

        //草丝型号
        [Required]
        [Label("草丝型号")]
        public static readonly Property<string> GrassModelProperty = P<FixtureEncodeGrassDetail>.Register(e => e.GrassModel);
        /// <summary>
        /// 草丝型号
        /// </summary>
        public string GrassModel
        {
            // GrassModel is marked Required and is one of the three properties checked together
            // for duplicates in the config below.
            get { return GetProperty(GrassModelProperty); }
            set { this.SetProperty(GrassModelProperty, value); }
        }

        //克重
        [Label("克重")]
        public static readonly Property<string> GramWeightProperty = P<FixtureEncodeGrassDetail>.Register(e => e.GramWeight);
        /// <summary>
        /// 克重
        /// </summary>
        public string GramWeight
        {
            // Gram weight is kept as a string, not a number, and is the third member of the
            // duplicate key.
            get { return GetProperty(GramWeightProperty); }
            set { this.SetProperty(GramWeightProperty, value); }
        }

        //型号编码
        [Label("型号编码")]
        public static readonly Property<string> ModelCodeProperty = P<FixtureEncodeGrassDetail>.RegisterView(e => e.ModelCode, item => item.FixtureEncode.FixtureModel.Code);
        /// <summary>
        /// 型号编码
        /// </summary>
        public string ModelCode
        {
            // View properties like this one have no setter; the value is read from
            // FixtureEncode.FixtureModel.Code as registered, so it follows the linked encode.
            get { return GetProperty(ModelCodeProperty); }
        }

        //型号名称
        [Label("型号名称")]
        public static readonly Property<string> ModelNameProperty = P<FixtureEncodeGrassDetail>.RegisterView(e => e.ModelName, item => item.FixtureEncode.FixtureModel.Name);
        /// <summary>
        /// 型号名称
        /// </summary>
        public string ModelName
        {
            get { return GetProperty(ModelNameProperty); }
        }

        //孔径编码
        [Label("孔径编码")]
        public static readonly Property<string> ApertureCodeProperty = P<FixtureEncodeGrassDetail>.RegisterView(e => e.ApertureCode, item => item.FixtureEncode.ApertureCode);
        /// <summary>
        /// 孔径编码
        /// </summary>
        public string ApertureCode
        {
            // Read from the encode's own ApertureCode rather than from its model.
            get { return GetProperty(ApertureCodeProperty); }
        }

        //直径
        [Label("直径")]
        public static readonly Property<string> DiameterProperty = P<FixtureEncodeGrassDetail>.RegisterView(e => e.Diameter, item => item.FixtureEncode.Diameter);
        /// <summary>
        /// 直径
        /// </summary>
        public string Diameter
        {
            // Diameter is a string view of FixtureEncode.Diameter, the field
            // GetAllStateFixtureEncodes sorts encodes on.
            get { return GetProperty(DiameterProperty); }
        }

        //孔数
        [Label("孔数")]
        public static readonly Property<string> ApertureQtyProperty = P<FixtureEncodeGrassDetail>.RegisterView(e => e.ApertureQty, item => item.FixtureEncode.ApertureQty);
        /// <summary>
        /// 孔数
        /// </summary>
        public string ApertureQty
        {
            get { return GetProperty(ApertureQtyProperty); }
        }

        //工治具类型
        [Label("工治具类型")]
        public static readonly Property<string> FixtureTypeProperty = P<FixtureEncodeGrassDetail>.RegisterView(e => e.FixtureType, item => item.FixtureEncode.FixtureModel.FixtureType.ToLabel());
        /// <summary>
        /// 工治具类型
        /// </summary>
        public string FixtureType
        {
            // The model's FixtureType enum is turned into its label text with ToLabel, so this
            // view yields display text rather than the enum value.
            get { return GetProperty(FixtureTypeProperty); }
        }

        //备注
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<FixtureEncodeGrassDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Remark is the one free-text field; the config gives its column a length of 2000.
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        #endregion
    }
}

namespace CYVIVO.Fixtures.Models
{
    internal class FixtureEncodeGrassDetailConfig : EntityConfig<FixtureEncodeGrassDetail>
    {
        //添加验证
        protected override void AddValidations(IValidationDeclarer rules)
        {
            //草丝型号+克重,不能重复
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { FixtureEncodeGrassDetail.GrassModelProperty, FixtureEncodeGrassDetail.FixtureEncodeIdProperty, FixtureEncodeGrassDetail.GramWeightProperty },
                MessageBuilder = e => "草丝型号+克重不能重复添加".L10N(),
            });
            // The duplicate key includes FixtureEncodeId, so one grass model and gram weight may
            // repeat under different encodes but not under one; the base rules still run after
            // this one is added.
            base.AddValidations(rules);
        }
        //元数据设置
        protected override void ConfigMeta()
        {
            //映射到草丝工治具编码明细表
            this.Meta.MapTable("EMS_ENCODE_MODEL").MapAllProperties();
            //备注添加长度
            this.Meta.Property(FixtureEncodeGrassDetail.RemarkProperty).ColumnMeta.HasLength(2000);
            this.Meta.EnablePhantoms();//启用特性映射
        }
    }
}
