/*
 * Holds the recipe resend settings read through RecipeLogConfig. These are an on/off switch, a
 * flag to limit resending to a machine, that machine code, and a resend count. Each setting is a
 * managed property registered with P<RecipeLogConfigValue>.Register and read or written through
 * GetProperty and SetProperty. Display reports only the on/off state.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 配方尝试多次下发配置值
    /// </summary>
    [Serializable]
    [RootEntityAttribute]
    [Label("配方尝试多次下发配置值")]
    public class RecipeLogConfigValue : ConfigValue
    {

        /// <summary>
        /// Defaults are switched off, not limited to a machine, an empty machine code and a count
        /// of 0. RecipeLogConfig returns exactly these values until a stored value replaces them.
        /// </summary>
        public RecipeLogConfigValue()
        {
            IsOpen = false;
            LimitCode = false;
            AssetsCode = "";
            RecipeSum = 0;
        }
        /// <summary>
        /// 是否开启
        /// </summary>
        [Label("是否开启")]
        public static readonly Property<bool> IsOpenProperty = P<RecipeLogConfigValue>.Register(e => e.IsOpen);
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool IsOpen
        {
            // Read from the framework property store under IsOpenProperty.
            get { return GetProperty(IsOpenProperty); }
            set
            {
                SetProperty(IsOpenProperty, value);
            }
        }
        /// <summary>
        /// 机台限定
        /// </summary>
        [Label("限定机台")]
        public static readonly Property<bool> LimitCodeProperty = P<RecipeLogConfigValue>.Register(e => e.LimitCode);
        /// <summary>
        /// 是否开启指定机台
        /// </summary>
        public bool LimitCode
        {
            // Backed by LimitCodeProperty.
            get { return GetProperty(LimitCodeProperty); }
            set
            {
                SetProperty(LimitCodeProperty, value);
            }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> AssetsCodeProperty = P<RecipeLogConfigValue>.Register(e => e.AssetsCode);
        /// <summary>
        /// 机台号
        /// </summary>
        public string AssetsCode
        {
            // Backed by AssetsCodeProperty; starts as an empty string, not null.
            get { return GetProperty(AssetsCodeProperty); }
            set
            {
                SetProperty(AssetsCodeProperty, value);
            }
        }

        /// <summary>
        /// 重传发送数量
        /// </summary>
        [Label("重传次数")]
        public static readonly Property<int> RecipeSumProperty = P<RecipeLogConfigValue>.Register(e => e.RecipeSum);
        /// <summary>
        /// 重传发送数量
        /// </summary>
        public int RecipeSum
        {
            // Backed by RecipeSumProperty; starts at 0.
            get { return GetProperty(RecipeSumProperty); }
            set
            {
                SetProperty(RecipeSumProperty, value);
            }
        }

        /// <summary>
        /// Only IsOpen appears in the summary text; the other three settings are not shown.
        /// </summary>
        public override string Display()
        {
            return "是否开启:{0}".L10nFormat(this.IsOpen); ;
        }
    }
}
