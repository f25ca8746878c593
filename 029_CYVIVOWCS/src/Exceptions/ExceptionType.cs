/*
 * Lists five pallet exception kinds numbered 1 to 5. Their Chinese labels become the frozen-reason
 * description through ToLabel in ExceptionStrategy.FrozenLocation.
 */
using CYVIVO.ObjectModel;



namespace CYVIVO.WCS.Exceptions
{
    public enum ExceptionType
    {
        [L10nLabel("托盘未移出", Language = LocaleLanguage.ChineseSimplified)]
        Exception01 = 1,
        [L10nLabel("撞堆", Language = LocaleLanguage.ChineseSimplified)]
        Exception02 = 2,
        [L10nLabel("输送线拥堵", Language = LocaleLanguage.ChineseSimplified)]
        Exception03 = 3,
        [L10nLabel("上下垛预定宽度不符", Language = LocaleLanguage.ChineseSimplified)]
        Exception04 = 4,
        [L10nLabel("左右垛预定宽度不符", Language = LocaleLanguage.ChineseSimplified)]
        Exception05 = 5,
    }
}
