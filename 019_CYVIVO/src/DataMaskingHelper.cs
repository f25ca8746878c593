/*
 * Hides parts of phone numbers and addresses, either in single values or in free text. The
 * single-value methods return an empty string for blank input. The free-text methods return null
 * or empty input as is, and return the original text if a regex call throws.
 */
using System;
using System.Text.RegularExpressions;

/// <summary>
/// 信息脱敏帮助类
/// </summary>
public static class DataMaskingHelper
{
    /// <summary>
    /// 电话脱敏（保留前3位和最后4位，中间用*代替）
    /// </summary>
    public static string MaskPhoneNumber(string phoneNumber)
    {
        if (string.IsNullOrWhiteSpace(phoneNumber)) return string.Empty;

        // 移除所有非数字字符（如空格、横线、括号、加号）
        var digits = new string(Array.FindAll(phoneNumber.ToCharArray(), char.IsDigit));

        // 常见的手机号码长度为11位
        if (digits.Length == 11)
        {
            // 保留前3位，后4位，中间4位用*替代
            return digits.Substring(0, 3) + "****" + digits.Substring(7, 4);
        }
        // 如果是较长的号码（包含区号或其他），保留前3后4
        else if (digits.Length > 7)
        {
            // Example: "0755 1234 5678" has 12 digits and becomes "075*****5678". Non-digit
            // characters are dropped from every result.
            return digits.Substring(0, 3) + new string('*', digits.Length - 7) + digits.Substring(digits.Length - 4);
        }
        // 设备序列号往往较短，如果只有5~7位，也按需保留头尾或全部掩盖
        else if (digits.Length > 4)
        {
            // Example: "123456" becomes "12**56".
            return digits.Substring(0, 2) + new string('*', digits.Length - 4) + digits.Substring(digits.Length - 2);
        }
        else if (digits.Length == 0)
        {
            // Reached when the input has no digits at all, such as "N/A".
            return string.Empty;
        }
        else
        {
            // With one to four digits, all but the last are starred, so "123" becomes "**3".
            return new string('*', digits.Length - 1) + digits.Substring(digits.Length - 1);
        }
    }
    /// <summary>
    /// 收货地址脱敏（保留前6个字符，后面用***代替）
    /// </summary>
    /// <param name="address"></param>
    /// <returns></returns>
    public static string MaskAddress(string address, int reserveLength = 6)
    {
        if (string.IsNullOrWhiteSpace(address)) return string.Empty;
        if (address.Length <= reserveLength) return address;
        return address.Substring(0, reserveLength) + "***";
    }

    /// <summary>
    /// 地址脱敏升级版（保留行政级别关键词，打码详细门牌号）
    /// </summary>
    public static string AdvancedMaskAddress(string address)
    {
        if (string.IsNullOrWhiteSpace(address)) return string.Empty;

        string[] keywords = { "省", "市", "区", "县", "镇", "乡", "街道", "村" };
        int lastIndex = -1;

        foreach (var kw in keywords)
        {
            int idx = address.LastIndexOf(kw);
            // Compares a keyword's start with the end recorded so far. Example: in
            // "广东省深圳市南山区科技园1号" the end moves past 省, then 市, then 区, giving "广东省深圳市南山区***".
            if (idx > lastIndex)
            {
                lastIndex = idx + kw.Length;
            }
        }

        // An address that ends on a keyword, or that has none, falls back to keeping its first six
        // characters.
        if (lastIndex > 0 && lastIndex < address.Length)
        {
            return address.Substring(0, lastIndex) + "***";
        }

        return MaskAddress(address, 6);
    }

    /// <summary>
	/// 多次匹配，脱电话
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
    public static string MaskPhoneNumbers(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        // The first pass masks the middle four of any eleven consecutive digits, turning
        // "13812345678" into "138****5678". The second pass turns landlines like "0755-12345678"
        // into "0755-****5678".
        try
        {
            // 11位手机号
            var result = Regex.Replace(text, @"(\d{3})(\d{4})(\d{4})", "$1****$3");
            // 固话号码
            result = Regex.Replace(result, @"(\d{3,4}-)(\d{4})(\d{4})", "$1****$3");
            return result;
        }
        catch { return text; }
    }

    /// <summary>
    /// 多次匹配，脱地址
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string MaskAddressAndPhone(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        try
        {
            // 匹配地址
            string addrPattern = @"(?:[^\d\w]{0,2}[\u4e00-\u9fa5-[省市区县乡镇街道村]]*[省市区县乡镇街道村])+[^\d\w]{0,2}[\u4e00-\u9fa5-[省市区县乡镇街道村路街巷道弄号甲乙丙丁一二三四五六七八九零]]*[路街巷道弄号甲乙丙丁一二三四五六七八九零]+(?:[^\d\w]*[\d一二三四五六七八九零]+[号栋单元室楼层]{0,2})*";
            // Each address match is cut after its last 路, 街, 巷, 道 or 弄, and "***" is appended. If
            // no such cut falls before the end of the match, only the first six characters are
            // kept, and shorter matches stay unchanged. Phone numbers are not touched here.
            return Regex.Replace(text, addrPattern, match =>
            {
                string addr = match.Value;
                int lastIdx = -1;
                string[] levels = new[] { "路", "街", "巷", "道", "弄" };
                foreach (var lvl in levels)
                {
                    int idx = addr.LastIndexOf(lvl);
                    if (idx > lastIdx) lastIdx = idx + lvl.Length;
                }
                if (lastIdx > 0 && lastIdx < addr.Length) return addr.Substring(0, lastIdx) + "***";
                if (addr.Length > 6) return addr.Substring(0, 6) + "***";
                return addr;
            });
        }
        catch { return text; }
    }

}
