/*
 * Holds the module setting for program verification. For each of X coordinate, Y coordinate, angle
 * and skip-material, it keeps a string extension field, a bool flag and a nullable decimal value,
 * all stored through registered managed properties. ProgramVerifyConfig exposes a single default
 * ProgramVerifyConfigValue built with the parameterless constructor, which assigns none of these
 * fields. Display summarises only the three decimal values for X, Y and angle.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.MES.FeedingLists.Configs
{
    /// <summary>
    /// 程序校验参数
    /// </summary>
    [DisplayName("程序校验参数")]
    [Description("程序校验参数")]
    public class ProgramVerifyConfig : ModuleConfig<ProgramVerifyConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        private ProgramVerifyConfigValue defaultValue = new ProgramVerifyConfigValue();

        /// <summary>
        /// 默认值
        /// </summary>
        public override ProgramVerifyConfigValue DefaultValue
        {
            // Returns the one instance created with the field, so every read of DefaultValue
            // yields the same object and changes made to it persist for later reads.
            get { return defaultValue; }
        }
    }

    /// <summary>
    /// 程序校验参数
    /// </summary>

    [Serializable]
    [RootEntity]
    public class ProgramVerifyConfigValue : ConfigValue
    {
        /// <summary>
        /// X坐标偏差值（扩展）
        /// </summary>
        [Label("X坐标")]
        public static readonly Property<string> XCoordinateExtProperty = P<ProgramVerifyConfigValue>.Register(e => e.XCoordinateExt);
        /// <summary>
        /// X坐标偏差值（扩展）
        /// </summary>
        public string XCoordinateExt
        {
            // XCoordinateExt is a free string, separate from the numeric XCoordinate below; the
            // two share the label X坐标 and are told apart only by property.
            get { return GetProperty(XCoordinateExtProperty); }
            set { SetProperty(XCoordinateExtProperty, value); }
        }

        /// <summary>
        /// 是否X坐标
        /// </summary>
        [Label("是否X坐标")]
        public static readonly Property<bool> IsXCoordinateProperty = P<ProgramVerifyConfigValue>.Register(e => e.IsXCoordinate);
        /// <summary>
        /// 是否X坐标
        /// </summary>
        public bool IsXCoordinate
        {
            get { return GetProperty(IsXCoordinateProperty); }
            // Like every accessor here, the setter goes through SetProperty on the registered
            // property rather than a backing field, so the value lives in the managed property
            // store.
            set { SetProperty(IsXCoordinateProperty, value); }
        }

        /// <summary>
        /// X坐标偏差值
        /// </summary>
        [Label("X坐标")]
        public static readonly Property<decimal?> XCoordinateProperty = P<ProgramVerifyConfigValue>.Register(e => e.XCoordinate);
        /// <summary>
        /// X坐标偏差值
        /// </summary>
        public decimal? XCoordinate
        {
            // XCoordinate is nullable, so an unset deviation stays null rather than zero, and
            // Display then shows an empty slot for it.
            get { return GetProperty(XCoordinateProperty); }
            set { SetProperty(XCoordinateProperty, value); }
        }

        /// <summary>
        /// Y坐标偏差值(扩展)
        /// </summary>
        [Label("Y坐标")]
        public static readonly Property<string> YCoordinateExtProperty = P<ProgramVerifyConfigValue>.Register(e => e.YCoordinateExt);
        /// <summary>
        /// Y坐标偏差值(扩展)
        /// </summary>
        public string YCoordinateExt
        {
            // YCoordinateExt mirrors XCoordinateExt for the Y axis and likewise shares its label
            // Y坐标 with the numeric YCoordinate.
            get { return GetProperty(YCoordinateExtProperty); }
            set { SetProperty(YCoordinateExtProperty, value); }
        }
        /// <summary>
        /// 是否Y坐标
        /// </summary>
        [Label("是否Y坐标")]
        public static readonly Property<bool> IsYCoordinateProperty = P<ProgramVerifyConfigValue>.Register(e => e.IsYCoordinate);
        /// <summary>
        /// 是否Y坐标
        /// </summary>
        public bool IsYCoordinate
        {
            get { return GetProperty(IsYCoordinateProperty); }
            set { SetProperty(IsYCoordinateProperty, value); }
        }
        /// <summary>
        /// Y坐标偏差值
        /// </summary>
        [Label("Y坐标")]
        public static readonly Property<decimal?> YCoordinateProperty = P<ProgramVerifyConfigValue>.Register(e => e.YCoordinate);
        /// <summary>
        /// Y坐标偏差值
        /// </summary>
        public decimal? YCoordinate
        {
            // Nullable like XCoordinate; the same null handling applies in Display.
            get { return GetProperty(YCoordinateProperty); }
            set { SetProperty(YCoordinateProperty, value); }
        }

        /// <summary>
        /// 角度偏差值(扩展)
        /// </summary>
        [Label("角度")]
        public static readonly Property<string> AngleExtProperty = P<ProgramVerifyConfigValue>.Register(e => e.AngleExt);
        /// <summary>
        /// 角度偏差值(扩展)
        /// </summary>
        public string AngleExt
        {
            // AngleExt, IsAngle and Angle follow the same string, bool and nullable decimal
            // pattern as the coordinate fields, with Angle shown last by Display.
            get { return GetProperty(AngleExtProperty); }
            set { SetProperty(AngleExtProperty, value); }
        }
        /// <summary>
        /// 是否角度
        /// </summary>
        [Label("是否角度")]
        public static readonly Property<bool> IsAngleProperty = P<ProgramVerifyConfigValue>.Register(e => e.IsAngle);
        /// <summary>
        /// 是否角度
        /// </summary>
        public bool IsAngle
        {
            get { return GetProperty(IsAngleProperty); }
            set { SetProperty(IsAngleProperty, value); }
        }
        /// <summary>
        /// 角度偏差值
        /// </summary>
        [Label("角度")]
        public static readonly Property<decimal?> AngleProperty = P<ProgramVerifyConfigValue>.Register(e => e.Angle);
        /// <summary>
        /// 角度偏差值
        /// </summary>
        public decimal? Angle
        {
            get { return GetProperty(AngleProperty); }
            set { SetProperty(AngleProperty, value); }
        }
        /// <summary>
        /// 扩展跳料
        /// </summary>
        [Label("跳料")]
        public static readonly Property<string> SkipMaterialExtProperty = P<ProgramVerifyConfigValue>.Register(e => e.SkipMaterialExt);
        /// <summary>
        /// 扩展跳料
        /// </summary>
        public string SkipMaterialExt
        {
            // SkipMaterialExt, IsSkipMaterial and SkipMaterial all carry the label 跳料, and unlike
            // the other groups none of them appear in Display.
            get { return GetProperty(SkipMaterialExtProperty); }
            set { SetProperty(SkipMaterialExtProperty, value); }
        }
        /// <summary>
        /// 是否跳料
        /// </summary>
        [Label("跳料")]
        public static readonly Property<bool> IsSkipMaterialProperty = P<ProgramVerifyConfigValue>.Register(e => e.IsSkipMaterial);
        /// <summary>
        /// 是否跳料
        /// </summary>
        public bool IsSkipMaterial
        {
            get { return GetProperty(IsSkipMaterialProperty); }
            set { SetProperty(IsSkipMaterialProperty, value); }
        }
        /// <summary>
        /// 跳料
        /// </summary>
        [Label("跳料")]
        public static readonly Property<decimal?> SkipMaterialProperty = P<ProgramVerifyConfigValue>.Register(e => e.SkipMaterial);
        /// <summary>
        /// 跳料
        /// </summary>
        public decimal? SkipMaterial
        {
            // SkipMaterial is a nullable decimal here, even though the detail rows in
            // ProgramDetailViewModel hold SkipMaterial as a bool.
            get { return GetProperty(SkipMaterialProperty); }
            set { SetProperty(SkipMaterialProperty, value); }
        }


        /// <summary>
        /// 显示
        /// </summary>
        /// <returns>显示</returns>
        public override string Display()
        {
            // string.Format writes a null argument as an empty string, so with XCoordinate 0.5,
            // YCoordinate null and Angle 3 the result is "X坐标：0.5 | Y坐标： | 角度：3"; the Is flags,
            // Ext strings and SkipMaterial are ignored.
            return string.Format("X坐标：{0} | Y坐标：{1} | 角度：{2}", this.XCoordinate, this.YCoordinate, this.Angle);
        }
    }
}
