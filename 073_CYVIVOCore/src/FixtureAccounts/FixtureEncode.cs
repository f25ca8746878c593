/*
 * Describes one kind of fixture by a unique code, with its name, optional model, aperture code,
 * diameter and hole count. Every value lives in the property store inherited from DataEntity and
 * is reached through a registered Property object. The FixtureModel reference follows the
 * id-plus-entity pattern, with the entity property registered on the nullable id. The five int
 * count properties at the end are plain settable values; nothing in this class computes them, so
 * they hold whatever a caller assigns.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Elec.Fixture.Fixtures.Models;

namespace CYVIVO.Core.FixtureAccounts
{
    /// <summary>
    /// 工治具编码（一类工治具，台账按它登记每一件），表 EMS_FIXTURE_ENCODE（映射见 FixtureEncodeConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工治具编码")]
    [DisplayMember(nameof(Code))]
    public class FixtureEncode : DataEntity
    {
        /// <summary>
        /// 工治具编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("工治具编码")]
        public static readonly Property<string> CodeProperty = P<FixtureEncode>.Register(e => e.Code);
        /// <summary>
        /// Code is required, must not repeat the code of another encode, and is capped at 80
        /// characters. DisplayMember makes it the text shown for this entity.
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 工治具名称
        /// </summary>
        [MaxLength(200)]
        [Label("工治具名称")]
        public static readonly Property<string> NameProperty = P<FixtureEncode>.Register(e => e.Name);
        /// <summary>
        /// Unlike Code, Name is optional and may hold up to 200 characters.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 治具型号
        /// </summary>
        [Label("治具型号")]
        public static readonly IRefIdProperty FixtureModelIdProperty = P<FixtureEncode>.RegisterRefId(e => e.FixtureModelId, ReferenceType.Normal);
        /// <summary>
        /// FixtureModelId is nullable, so an encode can exist with no model.
        /// </summary>
        public double? FixtureModelId
        {
            get { return (double?)this.GetRefNullableId(FixtureModelIdProperty); }
            set { this.SetRefNullableId(FixtureModelIdProperty, value); }
        }
        /// <summary>
        /// This is registered on FixtureModelIdProperty, so the model entity and its id describe
        /// one reference.
        /// </summary>
        public static readonly RefEntityProperty<FixtureModel> FixtureModelProperty = P<FixtureEncode>.RegisterRef(e => e.FixtureModel, FixtureModelIdProperty);
        public FixtureModel FixtureModel
        {
            get { return this.GetRefEntity(FixtureModelProperty); }
            set { this.SetRefEntity(FixtureModelProperty, value); }
        }

        /// <summary>
        /// 孔径编码
        /// </summary>
        [MaxLength(80)]
        [Label("孔径编码")]
        public static readonly Property<string> ApertureCodeProperty = P<FixtureEncode>.Register(e => e.ApertureCode);
        /// <summary>
        /// ApertureCode is a free string of up to 80 characters, not a reference to another entity.
        /// </summary>
        public string ApertureCode
        {
            get { return this.GetProperty(ApertureCodeProperty); }
            set { this.SetProperty(ApertureCodeProperty, value); }
        }

        /// <summary>
        /// 直径
        /// </summary>
        [Label("直径")]
        public static readonly Property<decimal> DiameterProperty = P<FixtureEncode>.Register(e => e.Diameter);
        /// <summary>
        /// Diameter and ApertureQty are decimals with no range attribute here, so this class does
        /// not reject zero or negative values.
        /// </summary>
        public decimal Diameter
        {
            get { return this.GetProperty(DiameterProperty); }
            set { this.SetProperty(DiameterProperty, value); }
        }

        /// <summary>
        /// 孔数
        /// </summary>
        [Label("孔数")]
        public static readonly Property<decimal> ApertureQtyProperty = P<FixtureEncode>.Register(e => e.ApertureQty);
        public decimal ApertureQty
        {
            get { return this.GetProperty(ApertureQtyProperty); }
            set { this.SetProperty(ApertureQtyProperty, value); }
        }

        #region 数量统计（按台账汇总，不存库）

        /// <summary>
        /// 总数
        /// </summary>
        [Label("总数")]
        public static readonly Property<int> TotalNumProperty = P<FixtureEncode>.Register(e => e.TotalNum);
        /// <summary>
        /// TotalNum and the counts after it have no Required or range attributes. They are filled
        /// by whatever code loads the encode, not by this class.
        /// </summary>
        public int TotalNum
        {
            get { return this.GetProperty(TotalNumProperty); }
            set { this.SetProperty(TotalNumProperty, value); }
        }

        /// <summary>
        /// 可用数
        /// </summary>
        [Label("可用数")]
        public static readonly Property<int> CanUseNumProperty = P<FixtureEncode>.Register(e => e.CanUseNum);
        public int CanUseNum
        {
            get { return this.GetProperty(CanUseNumProperty); }
            set { this.SetProperty(CanUseNumProperty, value); }
        }

        /// <summary>
        /// 已验收在库数
        /// </summary>
        [Label("已验收在库数")]
        public static readonly Property<int> AcceptedInWHNumProperty = P<FixtureEncode>.Register(e => e.AcceptedInWHNum);
        /// <summary>
        /// AcceptedInWHNum and InWarehouseNum are separate counts, and nothing here relates either
        /// one to the other or to TotalNum.
        /// </summary>
        public int AcceptedInWHNum
        {
            get { return this.GetProperty(AcceptedInWHNumProperty); }
            set { this.SetProperty(AcceptedInWHNumProperty, value); }
        }

        /// <summary>
        /// 在库数
        /// </summary>
        [Label("在库数")]
        public static readonly Property<int> InWarehouseNumProperty = P<FixtureEncode>.Register(e => e.InWarehouseNum);
        public int InWarehouseNum
        {
            get { return this.GetProperty(InWarehouseNumProperty); }
            set { this.SetProperty(InWarehouseNumProperty, value); }
        }

        /// <summary>
        /// 报废数
        /// </summary>
        [Label("报废数")]
        public static readonly Property<int> ScrapNumProperty = P<FixtureEncode>.Register(e => e.ScrapNum);
        public int ScrapNum
        {
            get { return this.GetProperty(ScrapNumProperty); }
            set { this.SetProperty(ScrapNumProperty, value); }
        }
        #endregion
    }
}
