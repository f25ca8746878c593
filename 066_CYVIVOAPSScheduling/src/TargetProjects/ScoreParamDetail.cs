/*
 * Child row of a ScoreParam holding one scoring rule. The rule is made of a score, its PlusMinus
 * sign, an enum type name with one value, a parameter label and a remark. The row links to its
 * parent through the ScoreParamId reference and the paired ScoreParam entity property, and is
 * reached from the parent's ScoreParamDetailList. The class also exposes a static lookup, shared
 * by every instance and thread in the process. That lookup is not registered through P<>, so it is
 * not one of the entity's registered properties.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.TargetProjects
{

    /// <summary>
    /// 评分项明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("评分项明细")]
    public class ScoreParamDetail : DataEntity
	{

        #region 属性定义

        #region 内部属性

        /// <summary>
        /// Keyed first by Type and then by int, and yields a sign and a decimal score, the same
        /// kinds of value as PlusMinus and Score. It stays null until a caller assigns it, and the
        /// public setter lets any caller replace the whole table.
        /// </summary>
        public static Dictionary<Type, Dictionary<int, Tuple<PlusMinus, decimal>>> InitScoreDic { get; set; }


        #region ScoreParamType

        [Label("评分参数")]
        public static readonly Property<string> ScoreParamTypeProperty =
            P<ScoreParamDetail>.Register<string>(e => e.ScoreParamType);

        /// <summary>
        /// Free-text parameter label; no attribute constrains its length or presence.
        /// </summary>
        public string ScoreParamType
        {
            get
            {
                return GetProperty(ScoreParamTypeProperty);
            }
            set
            {
                SetProperty(ScoreParamTypeProperty, value);
            }
        }
        #endregion

        #region Score

        [Label("分数")]
        public static readonly Property<decimal> ScoreProperty =
            P<ScoreParamDetail>.Register<decimal>(e => e.Score);

        /// <summary>
        /// Decimal score value; its sign is recorded separately in PlusMinus.
        /// </summary>
        public decimal Score
        {
            get
            {
                return GetProperty(ScoreProperty);
            }
            set
            {
                SetProperty(ScoreProperty, value);
            }
        }
        #endregion

        #region PlusMinus

        [Label("正负")]
        public static readonly Property<PlusMinus> PlusMinusProperty =
            P<ScoreParamDetail>.Register<PlusMinus>(e => e.PlusMinus);

        public PlusMinus PlusMinus
        {
            get
            {
                return GetProperty(PlusMinusProperty);
            }
            set
            {
                SetProperty(PlusMinusProperty, value);
            }
        }
        #endregion

        #region Remark

        [Label("备注")]
        public static readonly Property<string> RemarkProperty =
            P<ScoreParamDetail>.Register<string>(e => e.Remark);

        public string Remark
        {
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                SetProperty(RemarkProperty, value);
            }
        }
        #endregion

        #region ScoreEnumType

        [Label("评分枚举类型")]
        [MaxLength(2000)]
        public static readonly Property<string> ScoreEnumTypeProperty =
            P<ScoreParamDetail>.Register<string>(e => e.ScoreEnumType);

        /// <summary>
        /// Up to 2000 characters, per its MaxLength attribute, and paired with the int
        /// ScoreEnumValue.
        /// </summary>
        public string ScoreEnumType
        {
            get
            {
                return GetProperty(ScoreEnumTypeProperty);
            }
            set
            {
                SetProperty(ScoreEnumTypeProperty, value);
            }
        }
        #endregion

        #region ScoreEnumValue

        [Label("评分枚举值")]
        public static readonly Property<int> ScoreEnumValueProperty =
            P<ScoreParamDetail>.Register<int>(e => e.ScoreEnumValue);

        /// <summary>
        /// An int, so the enum member is held by its numeric value, not its name.
        /// </summary>
        public int ScoreEnumValue
        {
            get
            {
                return GetProperty(ScoreEnumValueProperty);
            }
            set
            {
                SetProperty(ScoreEnumValueProperty, value);
            }
        }
        #endregion
         

        #region ScoreParamId

        public static readonly IRefIdProperty ScoreParamIdProperty =
            P<ScoreParamDetail>.RegisterRefId<double>(e => e.ScoreParamId, Domain.ReferenceType.Association);

        /// <summary>
        /// Non-nullable double id of the owning ScoreParam; the getter casts the stored value
        /// straight to double.
        /// </summary>
        public double ScoreParamId
        {
            get
            {
                return (double)GetRefId(ScoreParamIdProperty);
            }
            set
            {
                SetRefId(ScoreParamIdProperty, value);
            }
        }
        #endregion
         

        #region ScoreParam

        public static readonly RefEntityProperty<ScoreParam> ScoreParamProperty =
            P<ScoreParamDetail>.RegisterRef<ScoreParam>(e => e.ScoreParam, ScoreParamIdProperty);

        /// <summary>
        /// Registered on ScoreParamIdProperty, so it is the same parent link seen as an entity.
        /// </summary>
        public ScoreParam ScoreParam
        {
            get
            {
                return GetRefEntity<ScoreParam>(ScoreParamProperty);
            }
            set
            {
                SetRefEntity(ScoreParamProperty, value);
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
