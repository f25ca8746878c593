/*
 * Builds K3 query requests. The constructor derives FieldKeys from a sample row's public
 * properties, then builds FilterString from a 1=1 seed with date, organization and caller clauses
 * appended. JsonPostParam replaces the string filter with an array of FilterItem, whose Value is
 * written through NonEscapedStringConverter.
 */
using CYVIVO.Core;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Encodings.Web;

namespace CYVIVO.ERPInterface.K3.Data
{
 
    [Serializable]
    public class PostQueryParam<T>
    {
        /// <summary>
        /// Neither constructor sets this, so callers must assign the form id before sending.
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 字段Key
        /// </summary>
        public string FieldKeys { get; set; }
        /// <summary>
        /// 查询FilterString
        /// </summary>
        public string FilterString { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public string OrderString { get; set; }

        /// <summary>
        /// 从起始行开始查询
        /// </summary>
        public int StartRow { get; set; }
        /// <summary>
        /// 每次查询的数据最大个数
        /// </summary>
        public int Limit { get; set; }
        /// <summary>
        /// TOP行数
        /// </summary>
        public int TopRowCount { get; set; }

        /// <summary>
        /// 查询参数
        /// </summary>
        /// <param name="dateTime">查询起始时间</param>
        /// <param name="IsEndOrg">是否使用组织</param>
        /// <param name="IsDisableTiem">是否禁用时间 true :禁用时间 false：审核时间</param>
        /// <param name="FilterStr">自定义字段</param>
        /// <param name="anotherDateContion">其它日期条件</param>
        public PostQueryParam( T Data,DateTime? dateTime=null, bool? IsEndOrg = null,bool? IsDisableTiem= null,string FilterStr="",string anotherDateContion="")
        {
            // Data must be non-null, since its runtime type is read to build FieldKeys.
            MakeFieldKeys(Data);
            // Seed condition that lets every later clause begin with " and ".
            FilterString =" 1=1 ";
            // Date filtering needs both dateTime and IsDisableTiem; if either is null, no date
            // clause is added.
            if (dateTime !=null&& IsDisableTiem!=null)
            {
                if (IsDisableTiem.Value)
                {
                    
                    // {1} is placed directly after the closing quote with no space, so
                    // anotherDateContion must carry its own leading space and OR.
                    FilterString += " and (FModifyDate>'{0}' OR FForbidDate>'{0}'{1})  ".L10nFormat(new object[] { dateTime.Value.ToLongFormat2(), anotherDateContion });
                }
                else
                {
                    FilterString += " and (FModifyDate>'{0}' or FApproveDate>'{0}' {1})  ".L10nFormat(new object[] { dateTime.Value.ToLongFormat2(), anotherDateContion });
                }
                
            }
            if (IsEndOrg != null && IsEndOrg.Value)
            {
                string ExternalID = AppRuntime.Service.Resolve<CYVIVO.Core.InvOrgExt.InvOrgExtController>().GetExternalId();
                // Single quotes are doubled so the id stays inside the quoted literal; for
                // example, A'B becomes A''B.
                FilterString += " and FUseOrgId.FNumber ='{0}' ".L10nFormat(new object[] { ExternalID?.Replace("'", "''") });
            }
            if (FilterStr.IsNotEmpty())
            {
                // Appended as is, with no connective added, so FilterStr must begin with its own "
                // and ", for example " and X=1".
                FilterString += FilterStr;
            }
        }

        public PostQueryParam()
        {
        }

        /// <summary>
        /// 生成FieldKeys
        /// </summary>
        /// <param name="Data"></param>
        public void MakeFieldKeys(T Data)
        {
            List<string> Keys = new List<string>();
            System.Type type = Data.GetType();
            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                var key = propertyInfo.Name;
                // A double underscore marks a nested field: a property named FMaterialId__FNumber
                // yields the key FMaterialId.FNumber.
                if (propertyInfo.Name.Contains("__"))
                    key = propertyInfo.Name.Replace("__", ".");
                Keys.Add(key);
            }
            // Keys are comma-joined in the order GetProperties returns them, which .NET does not
            // guarantee.
            FieldKeys = string.Join(",", Keys);
        }
    }
    /// <summary>
    /// Reads strings unchanged and writes them with relaxed escaping. Non-ASCII text and characters
    /// such as &lt; &gt; &amp; stay literal, while quotes, backslashes and control characters are
    /// still escaped.
    /// </summary>
    public class NonEscapedStringConverter : JsonConverter<string>
    {
        public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return reader.GetString();
        }
        public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(JsonEncodedText.Encode(value, JavaScriptEncoder.UnsafeRelaxedJsonEscaping));
        }
    }
    /// <summary>
    /// Hides the base string FilterString behind a FilterItem array, so code holding a
    /// PostQueryParam&lt;T&gt; reference still reads the string. Only the implicit parameterless
    /// base constructor runs.
    /// </summary>
    [Serializable]
    public class JsonPostParam<T> : PostQueryParam<T>
    {
        /// <summary>
        /// 查询FilterString
        /// </summary>
        public  FilterItem[] FilterString { get; set; } = new FilterItem[] {  };

    }

    public class FilterItem
    {
        public string Left { get; set; }
        public string FieldName { get; set; }
        public string Compare { get; set; }
        [JsonConverter(typeof(NonEscapedStringConverter))]
        public string Value { get; set; }
        public string Right { get; set; }
        public int Logic { get; set; }
    }
}
