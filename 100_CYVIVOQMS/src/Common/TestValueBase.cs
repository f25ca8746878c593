/*
 * Abstract base for one test-value record. It holds a sequence index, a measured value, a defect
 * description, a label number and optional links to a defect code and a defect responsibility.
 * Each subclass must supply DetailId, the id of the detail data row the value belongs to. Each
 * link is stored as a nullable id paired with a reference property, so a value may have no defect
 * or no responsibility.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
	#region 实体
	/// <summary>
	/// 测试值实体基类
	/// </summary>
	[Serializable]
    [RootEntity]
    [Label("测试值")]
    [DisplayMember("Id")]
    public abstract class TestValueBase : DataEntity
    {
        /// <summary>
        /// 构造函数，初始化序号
        /// </summary>
        protected TestValueBase()
        {
            // Every new instance starts at index 0, so code that numbers several values for one
            // detail row must set Index on each one itself.
            Index = 0;
        }

        /// <summary>
        /// 明细数据内码Id
        /// </summary>
        public abstract double DetailId { get; }

        [Label("序号")]
        public static readonly Property<int> IndexProperty = P<TestValueBase>.Register(e => e.Index);
        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// Nullable, so null means no value was recorded, which is different from a measured value
        /// of 0.
        /// </summary>
        [Label("测试值")]
        public static readonly Property<decimal?> CheckValueProperty = P<TestValueBase>.Register(e => e.CheckValue);
        /// <summary>
        /// 测试值
        /// </summary>
        public decimal? CheckValue
        {
            get { return GetProperty(CheckValueProperty); }
            set { SetProperty(CheckValueProperty, value); }
        }

        /// <summary>
        /// The description is limited to 2000 characters by MaxLength.
        /// </summary>
        [MaxLength(2000)]
        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<TestValueBase>.Register(e => e.DefectDescription);
        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }

        [Label("标签号")]
        public static readonly Property<string> LableNoProperty = P<TestValueBase>.Register(e => e.LableNo);
        /// <summary>
        /// 条码标签号
        /// </summary>
        public string LableNo
        {
            get { return GetProperty(LableNoProperty); }
            set { SetProperty(LableNoProperty, value); }
        }

        #region ManyToOne Defect

        /// <summary>
        /// The getter casts the stored nullable id back to double?, so a value with no defect reads
        /// as null rather than 0.
        /// </summary>
        [Label("缺陷代码")]
        public static readonly IRefIdProperty DefectIdProperty = P<TestValueBase>.RegisterRefId(e => e.DefectId);
        /// <summary>
        /// 缺陷代码Id
        /// </summary>
        public double? DefectId
        {
            get { return (double?)GetRefNullableId(DefectIdProperty); }
            set { SetRefNullableId(DefectIdProperty, value); }
        }

        /// <summary>
        /// This reference property is registered against DefectIdProperty, so the Defect entity and
        /// DefectId describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Defects.Defect> DefectProperty = P<TestValueBase>.RegisterRef(e => e.Defect, DefectIdProperty);
        /// <summary>
        /// 缺陷代码
        /// </summary>
        public CYVIVO.Defects.Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { SetRefEntity(DefectProperty, value); }
        }

        #endregion

        #region ManyToOne DefectResponsibility

        /// <summary>
        /// Optional in the same way as DefectId: null means no responsibility has been assigned to
        /// this value.
        /// </summary>
        [Label("缺陷责任")]
        public static readonly IRefIdProperty DefectResponsibilityIdProperty = P<TestValueBase>.RegisterRefId(e => e.DefectResponsibilityId);
        /// <summary>
        /// 缺陷责任Id
        /// </summary>
        public double? DefectResponsibilityId
        {
            get { return (double?)GetRefNullableId(DefectResponsibilityIdProperty); }
            set { SetRefNullableId(DefectResponsibilityIdProperty, value); }
        }

        /// <summary>
        /// This reference property is registered against DefectResponsibilityIdProperty, pairing
        /// the entity with that id.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Defects.DefectResponsibility> DefectResponsibilityProperty = P<TestValueBase>.RegisterRef(e => e.DefectResponsibility, DefectResponsibilityIdProperty);
        /// <summary>
        /// 缺陷责任
        /// </summary>
        public CYVIVO.Defects.DefectResponsibility DefectResponsibility
        {
            get { return GetRefEntity(DefectResponsibilityProperty); }
            set { SetRefEntity(DefectResponsibilityProperty, value); }
        }
        #endregion
    }

	#endregion
}
