/*
 * Translates Chinese source text into another culture's language by calling an online translation
 * service over HTTP. Each engine builds its request from configuration and the target culture's
 * service code, then sends it through HttpHelper. ReadJson turns the result into JSON, throwing a
 * PlatformException if the transport failed. Each engine then checks the service's own error field
 * and throws a PlatformException for it too, so callers see one exception type for both kinds of
 * failure. The Url properties are read from configuration when an engine is created and can be
 * replaced afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using CYVIVO.Common.Configs;
using CYVIVO.Localization.Configs;
using Newtonsoft.Json.Linq;

namespace CYVIVO.Localization
{
    /// <summary>
    /// 在线翻译：把代码中的文本（中文）翻译为一种文化的语言
    /// </summary>
    public abstract class TranslateEngine
    {
        /// <summary>翻译 <paramref name="text"/> 为 <paramref name="culture"/> 的语言；接口出错时抛出异常</summary>
        public abstract string Translate(string text, Culture culture);

        /// <summary>应答体的 JSON；请求失败时抛出它的异常</summary>
        protected static JToken ReadJson(HttpHelper.HttpResult result)
        {
            // Checked before the body is touched, so a failed request is reported with the
            // transport exception kept as the inner exception.
            if (result.Exception != null) throw new PlatformException("翻译接口请求失败：" + result.Exception.Message, result.Exception);
            // The body is decoded as UTF-8 whatever charset the response declares, and disposing
            // the reader also disposes the stream.
            using (var reader = new StreamReader(result.Result, Encoding.UTF8))
                return JToken.Parse(reader.ReadToEnd());
        }
    }

    /// <summary>
    /// 百度翻译（通用翻译接口，APP ID 与密钥见配置项 BaiduApiIdConfig，目标语言为文化的百度语言代码）
    /// </summary>
    public class Baidu : TranslateEngine
    {
        /// <summary>接口地址（设置 Translate:BaiduUrl）</summary>
        public string Url { get; set; } = AppRuntime.Config.Get("Translate:BaiduUrl", "https://fanyi-api.baidu.com/api/trans/vip/translate");

        public override string Translate(string text, Culture culture)
        {
            // Credentials are read through ConfigService on every call rather than held by the
            // engine.
            var config = ConfigService.GetConfig(new BaiduApiIdConfig());
            // The current tick count is the salt, a fresh value per call, and it also enters the
            // signature.
            var salt = DateTime.Now.Ticks.ToString();
            string sign;
            // The signature is the lowercase hex MD5 of appid + text + salt + password in that
            // order, each byte written as two hex digits; the text is hashed unescaped, while the
            // query string carries it escaped.
            using (var md5 = MD5.Create())
                sign = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(config.ApiId + text + salt + config.Password)).Select(b => b.ToString("x2")));
            // The source language is fixed as zh; a culture without a Baidu code sends an empty
            // target. Salt and sign go unescaped because they are only digits and hex.
            var url = Url + "?q=" + Uri.EscapeDataString(text) + "&from=zh&to=" + Uri.EscapeDataString(culture.BaiduApiCode ?? string.Empty)
                + "&appid=" + Uri.EscapeDataString(config.ApiId ?? string.Empty) + "&salt=" + salt + "&sign=" + sign;
            var json = ReadJson(HttpHelper.Get(url));
            // Service errors come back as an ordinary JSON body carrying error_code, so they pass
            // ReadJson and are caught here.
            if (json["error_code"] != null) throw new PlatformException("百度翻译出错：" + json["error_code"] + " " + json["error_msg"]);
            // Every trans_result entry contributes its dst, joined with Environment.NewLine, so
            // entries A and B come back as two lines.
            return string.Join(Environment.NewLine, json["trans_result"].Select(r => (string)r["dst"]));
        }
    }

    /// <summary>
    /// 必应翻译（Microsoft Translator 3.0，订阅密钥为设置 Translate:BingKey，目标语言为文化的必应语言代码）
    /// </summary>
    public class Bing : TranslateEngine
    {
        /// <summary>接口地址（设置 Translate:BingUrl）</summary>
        public string Url { get; set; } = AppRuntime.Config.Get("Translate:BingUrl", "https://api.cognitive.microsofttranslator.com/translate");

        public override string Translate(string text, Culture culture)
        {
            // The key is read from configuration on each call; an unset key sends an empty header
            // value.
            var headers = new WebHeaderCollection { ["Ocp-Apim-Subscription-Key"] = AppRuntime.Config.Get("Translate:BingKey", string.Empty) };
            // The source is fixed as zh-Hans; only the target comes from the culture.
            var url = Url + "?api-version=3.0&from=zh-Hans&to=" + Uri.EscapeDataString(culture.BingApiCode ?? string.Empty);
            // Posts a one-element array holding an object with a Text property as
            // application/json.
            var json = ReadJson(HttpHelper.Post(url, new[] { new { Text = text } }, "application/json", headers));
            // A successful body is a JSON array, so any top-level object is taken as an error, and
            // its error.message, when present, goes into the exception.
            if (json is JObject error) throw new PlatformException("必应翻译出错：" + error["error"]?["message"]);
            // Only the first translation of the first result is returned.
            return (string)json[0]["translations"][0]["text"];
        }
    }

    /// <summary>
    /// 有道翻译（中英互译的开放接口，API Key 与 keyfrom 见配置项 YouDaoApiKeyConfig）
    /// </summary>
    public class YouDao : TranslateEngine
    {
        /// <summary>接口地址（设置 Translate:YouDaoUrl）</summary>
        public string Url { get; set; } = AppRuntime.Config.Get("Translate:YouDaoUrl", "http://fanyi.youdao.com/openapi.do");

        public override string Translate(string text, Culture culture)
        {
            var config = ConfigService.GetConfig(new YouDaoApiKeyConfig());
            // No source or target language is sent, so the culture argument plays no part in this
            // request.
            var url = Url + "?keyfrom=" + Uri.EscapeDataString(config.Keyfrom ?? string.Empty) + "&key=" + Uri.EscapeDataString(config.ApiKey ?? string.Empty)
                + "&type=data&doctype=json&version=1.1&q=" + Uri.EscapeDataString(text);
            var json = ReadJson(HttpHelper.Get(url));
            // A missing errorCode reads as null, which is not equal to 0, so it also throws; only
            // an explicit 0 passes.
            if ((int?)json["errorCode"] != 0) throw new PlatformException("有道翻译出错：" + json["errorCode"]);
            // Each item of the translation array is joined with Environment.NewLine.
            return string.Join(Environment.NewLine, json["translation"].Select(t => (string)t));
        }
    }
}
