/*
 * Unit of measure entity that also rounds quantities itself. Round uses Precision as a count of
 * decimal places and RoundType as the rounding rule. Code and Name are required, Name is the
 * display text, and UnitsController looks units up by exact name. RoundType is registered with
 * Rounding as its default.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items.Units;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--计量单位
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("计量单位")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class Unit : DataEntity
    {
        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<String> CodeProperty = P<Unit>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<String> NameProperty = P<Unit>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///  类型 Property
        /// </summary>
        [Label("类型")]
        public static readonly Property<String> TypeProperty = P<Unit>.Register(e => e.Type);
        /// <summary>
        /// 类型（如重量、长度、数量）
        /// </summary>
        public String Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        ///  精度 Property
        /// </summary>
        [Label("精度")]
        public static readonly Property<int> PrecisionProperty = P<Unit>.Register(e => e.Precision);
        /// <summary>
        /// 精度：数量保留的小数位数
        /// </summary>
        public int Precision
        {
            // This property does not reject out-of-range values. Round clamps them, so a negative
            // precision rounds to whole numbers and anything above 28, decimal's largest scale, is
            // treated as 28.
            get { return GetProperty(PrecisionProperty); }
            set { SetProperty(PrecisionProperty, value); }
        }

        /// <summary>
        ///  圆整类型 Property
        /// </summary>
        [Label("圆整类型")]
        public static readonly Property<RoundType> RoundTypeProperty = P<Unit>.Register(e => e.RoundType, RoundType.Rounding);
        /// <summary>
        /// 圆整类型
        /// </summary>
        public RoundType RoundType
        {
            get { return GetProperty(RoundTypeProperty); }
            set { SetProperty(RoundTypeProperty, value); }
        }

        /// <summary>
        /// 按本单位的精度与圆整类型圆整数量
        /// </summary>
        public decimal Round(decimal qty)
        {
            var precision = Math.Max(0, Math.Min(this.Precision, 28));
            // Math.Pow works in double and the result is cast to decimal; for precision 2 the
            // factor is 100.
            var factor = (decimal)Math.Pow(10, precision);
            switch (this.RoundType)
            {
                // Carry rounds toward positive infinity. With precision 2, 1.231 scales to 123.1,
                // its ceiling is 124, and the result is 1.24. Likewise, -1.239 becomes -1.23.
                case RoundType.Carry:
                    return Math.Ceiling(qty * factor) / factor;
                // Position truncates toward zero: with precision 2, 1.239 gives 1.23 and -1.239
                // gives -1.23.
                case RoundType.Position:
                    return Math.Truncate(qty * factor) / factor;
                // Rounding, and any other value, rounds half away from zero: with precision 2,
                // 1.235 gives 1.24.
                default:
                    return Math.Round(qty, precision, MidpointRounding.AwayFromZero);
            }
        }
    }

    /// <summary>
    /// 计量单位配置
    /// </summary>
    internal class UnitConfig : EntityConfig<Unit>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("UNIT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
