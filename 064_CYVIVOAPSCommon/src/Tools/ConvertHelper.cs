/*
 * Converts objects to delimited text and back by reflection. ConvertString walks the properties
 * that GetTypePropertyInfos returns, in name order, and GetValue renders each one. DeConvert
 * splits the text on the same separator and uses SetValue to parse each piece back in that order,
 * so both ends must see the same property set. List properties and nested objects recurse through
 * the generic ConvertString or DeConvert. Each deeper level uses separators derived by
 * GetChildDivision, so nested text doesn't reuse the outer separators. The property-list cache is
 * shared by all callers and guarded by one lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 实体类与字符串之间相互转换辅助类
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// 类型缓存
        /// </summary>
        public static Dictionary<Type, List<PropertyInfo>> DicPropertyInfo { get; set; } = new Dictionary<Type, List<PropertyInfo>>();
        /// <summary>
        /// Serializes the check-and-add in GetTypePropertyInfos so that concurrent first lookups of
        /// a type don't write to the Dictionary at the same time; direct use of the public
        /// DicPropertyInfo is outside this lock.
        /// </summary>
        private static object LockObj = new object();
        /// <summary>
        /// 获取类型对应的可写的属性
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static List<PropertyInfo> GetTypePropertyInfos(Type type)
        {
            List<PropertyInfo> listPropertyInfo = null;
            lock (LockObj)
            {
                // Only the first call for a type builds and stores the list. Later calls return
                // that same List instance to every caller, so callers must not change it.
                if (!DicPropertyInfo.TryGetValue(type, out listPropertyInfo))
                {
                    // Keeps public instance properties that have both a getter and a setter,
                    // sorted by name. This order is the text layout: the i-th piece of the text
                    // belongs to the i-th entry here. For example, properties Qty and Code are
                    // written as Code, then Qty.
                    listPropertyInfo = type.GetProperties(BindingFlags.SetProperty | BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetMethod != null && p.SetMethod != null).OrderBy(p => p.Name).ToList();
                    DicPropertyInfo[type] = listPropertyInfo;
                }
            }
            return listPropertyInfo;
        }

        /// <summary>
        /// 把Entity转换为自定义字符串
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="obj">实体类</param>
        /// <param name="propertyDivision">属性的分隔符</param>
        /// <param name="objectDivision">对象对应的分隔符</param>
        /// <returns></returns>
        public static string ConvertString<T>(T obj, string propertyDivision, string objectDivision) where T : class, new()
        {
            StringBuilder sbContent = new StringBuilder();
            // The runtime type, not T, selects the properties, so a derived instance also writes
            // its extra properties. DeConvert reads with typeof(T), so both sides must agree on
            // the concrete type.
            Type objType = obj.GetType();
            List<PropertyInfo> listPropertyInfo = GetTypePropertyInfos(objType);
            foreach (PropertyInfo pi in listPropertyInfo)
            {
                string contentItem = GetValue(pi, obj, propertyDivision, objectDivision);
                // Every property, including the last, is followed by propertyDivision, so n
                // properties give n separators. For example, Code A and Qty 2 give A, separator,
                // 2, separator. DeConvert depends on this and expects n + 1 pieces.
                sbContent.Append(contentItem).Append(propertyDivision);
            }
            return sbContent.ToString();
        }
        /// <summary>
        /// Renders one property as text. A string is returned as is, null as empty, an enum as its
        /// int value, the listed numeric types with ToString in the current culture, a bool as 1 or
        /// 0 and a DateTime as yyyyMMddHHmmss. Lists and other classes are rendered recursively
        /// with child separators. Any other type gives an empty string.
        /// </summary>
        public static string GetValue<T>(PropertyInfo pi, T obj, string propertyDivision, string objectDivision)
        {
            Type piType = pi.PropertyType;
            object propertyValue = pi.GetValue(obj);
            if (piType == typeof(string))
            {
                // The string check runs before the null check, so a null string returns null, and
                // Append adds nothing for it. On read, SetValue assigns the empty piece, so the
                // property comes back as an empty string.
                return (string)propertyValue;
            }
            else if (propertyValue == null)
                return string.Empty;
            else
            {
                // 枚举对象
                if (piType.IsGenericType && piType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    // A Nullable that has a value boxes as its underlying value, so the casts
                    // below work on it as the plain type.
                    piType = piType.GetGenericArguments()[0];
                    if (piType.IsEnum)
                    {
                        return ((int)propertyValue).ToString();
                    }
                    else if (piType == typeof(double) || piType == typeof(int) || piType == typeof(float) || piType == typeof(decimal) || piType == typeof(long) || piType == typeof(short))
                    {
                        return propertyValue.ToString();
                    }
                    else if (piType == typeof(bool))
                    {
                        return ((bool)propertyValue) ? "1" : "0";
                    }
                    else if (piType == typeof(DateTime))
                    {
                        // The pattern keeps whole seconds only, so milliseconds and DateTimeKind
                        // are not carried over.
                        return ((DateTime)propertyValue).ToString("yyyyMMddHHmmss");
                    }
                }
                else
                {
                    // 枚举对象
                    if (piType.IsEnum)
                    {
                        return ((int)propertyValue).ToString();
                    }
                    else if (piType == typeof(double) || piType == typeof(int) || piType == typeof(float) || piType == typeof(decimal) || piType == typeof(long) || piType == typeof(short))
                    {
                        return propertyValue.ToString();
                    }
                    else if (piType == typeof(bool))
                    {
                        return ((bool)propertyValue) ? "1" : "0";
                    }
                    else if (piType == typeof(DateTime))
                    {
                        return ((DateTime)propertyValue).ToString("yyyyMMddHHmmss");
                    }
                    else if (ConvertHelper.IsList(piType))
                    {
                        // 集合类型
                        string childPropertyDivision = ConvertHelper.GetChildDivision(propertyDivision);
                        // Inner text is built with separators one level deeper. Otherwise,
                        // splitting the outer text on the outer separators would cut inside this
                        // value.
                        string childObjectDivision = ConvertHelper.GetChildDivision(objectDivision);
                        Type elementType = ConvertHelper.GetCollectionElementType(piType);
                        var iEnum = propertyValue as System.Collections.IEnumerable;
                        Type type = typeof(ConvertHelper);
                        // The generic ConvertString is closed over the element type at run time.
                        // Its class, new() constraint makes MakeGenericMethod throw
                        // ArgumentException for an element class without a public parameterless
                        // constructor.
                        var miConvertState = type.GetMethod("ConvertString", BindingFlags.Public | BindingFlags.Static);
                        StringBuilder sbListValue = new StringBuilder();
                        foreach (object listObj in iEnum)
                        {
                            // Strings and value types, including enums, DateTime and nullables, go
                            // through GetElementValue. Each element, including the last, is
                            // followed by the child object separator. For example, a List<int>
                            // holding 3 and 4 gives 3, separator, 4, separator.
                            if (elementType == typeof(string) || elementType.IsValueType)
                            {
                                sbListValue.Append(GetElementValue(listObj)).Append(childObjectDivision);
                                continue;
                            }
                            string content = miConvertState.MakeGenericMethod(new Type[1] { elementType }).Invoke(type, new object[] { listObj, childPropertyDivision, childObjectDivision }).ToString();
                            sbListValue.Append(content).Append(childObjectDivision);
                        }
                        return sbListValue.ToString();
                    }
                    else if (piType.IsClass)
                    {
                        // 其他Entity
                        string childPropertyDivision = ConvertHelper.GetChildDivision(propertyDivision);
                        string childObjectDivision = ConvertHelper.GetChildDivision(objectDivision);

                        Type type = typeof(ConvertHelper);
                        var miConvertState = type.GetMethod("ConvertString", BindingFlags.Public | BindingFlags.Static);
                        // The nested object's whole property text becomes this single field.
                        // SetValue later splits it again with the same child separators.
                        string content = miConvertState.MakeGenericMethod(new Type[1] { piType }).Invoke(type, new object[] { propertyValue, childPropertyDivision, childObjectDivision }).ToString();
                        return content;
                    }
                }
                // Types outside the handled set, such as char or Guid, render as empty text, and
                // SetValue then skips them.
                return string.Empty;
            }
        }


        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content"></param>
        /// <param name="propertyDivision">属性的分隔符</param>
        /// <param name="objectDivision">对象对应的分隔符</param>
        /// <returns></returns>
        public static T DeConvert<T>(string content, string propertyDivision, string objectDivision) where T : class, new()
        {
            Type type = typeof(T);
            List<PropertyInfo> listPropertyInfo = GetTypePropertyInfos(type);
            T obj = (T)Activator.CreateInstance(type);
            if (obj != null && listPropertyInfo.Count > 0)
            {
                // StringSplitOptions.None keeps empty values in their slots, so indexes stay
                // aligned with listPropertyInfo.
                string[] splitContent = content.Split(new string[1] { propertyDivision }, StringSplitOptions.None);
                // A piece count other than properties + 1 means the text doesn't fit this type. In
                // that case the fresh default instance is returned without any error. For example,
                // a type with Code and Qty needs exactly three pieces, the last one empty.
                if (splitContent.Length != listPropertyInfo.Count + 1)
                    return obj;
                for (int index = 0; index < listPropertyInfo.Count; index++)
                {
                    SetValue(listPropertyInfo[index], obj, splitContent[index], propertyDivision, objectDivision);
                }
            }
            return obj;
        }
        /// <summary>
        /// Mirrors GetValue. A string is assigned as given. An empty piece leaves any other
        /// property at its constructor value. Scalars are parsed by GetValue(string, Type), lists
        /// are rebuilt element by element, and nested classes recurse into DeConvert with child
        /// separators.
        /// </summary>
        public static void SetValue<T>(PropertyInfo pi, T obj, string value, string propertyDivision, string objectDivision)
        {
            Type type = pi.PropertyType;
            if (type == typeof(string))
            {
                pi.SetValue(obj, value);
            }
            else
            {
                // Empty text comes from null or from unsupported types, so the property keeps its
                // default. A non-nullable 0 is written as 0 and is still parsed.
                if (string.IsNullOrEmpty(value))
                    return;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    type = type.GetGenericArguments()[0];
                    if (type.IsEnum || type == typeof(double) || type == typeof(int) || type == typeof(float) || type == typeof(decimal) ||
                        type == typeof(long) || type == typeof(short) || type == typeof(bool) || type == typeof(DateTime))
                    {
                        pi.SetValue(obj, GetValue(value, type));
                    }
                }
                else if (type.IsEnum || type == typeof(double) || type == typeof(int) || type == typeof(float) || type == typeof(decimal) ||
                    type == typeof(long) || type == typeof(short) || type == typeof(bool) || type == typeof(DateTime))
                {
                    pi.SetValue(obj, GetValue(value, type));
                }
                else if (ConvertHelper.IsList(type))
                {
                    // 集合类型
                    // 生成实际类型实例
                    var instance = Activator.CreateInstance(type);
                    // The concrete property type is instantiated and its Add is used. The declared
                    // type must therefore be a concrete list with a public parameterless
                    // constructor.
                    var miAdd = type.GetMethod("Add", BindingFlags.Instance | BindingFlags.Public);

                    Type elementType = ConvertHelper.GetCollectionElementType(type);
                    Type typeC = typeof(ConvertHelper);
                    var miDeConvert = typeC.GetMethod("DeConvert", BindingFlags.Public | BindingFlags.Static);

                    string childPropertyDivision = ConvertHelper.GetChildDivision(propertyDivision);
                    string childObjectDivision = ConvertHelper.GetChildDivision(objectDivision);

                    // The piece after the trailing separator is empty, and so is any element that
                    // was written as empty text; the loop below skips both.
                    string[] listValue = value.Split(new string[1] { childObjectDivision }, StringSplitOptions.None);
                    for (int i = 0; i < listValue.Length; i++)
                    {
                        string item = listValue[i];
                        if (string.IsNullOrEmpty(item))
                        {
                            continue;
                        }
                        if (elementType == typeof(string))
                        {
                            miAdd.Invoke(instance, new object[1] { item });
                            continue;
                        }
                        if (elementType.IsValueType)
                        {
                            // A nullable element is parsed as its underlying type.
                            // GetValue(string, Type) returns null for types it doesn't handle.
                            miAdd.Invoke(instance, new object[1] { GetValue(item, Nullable.GetUnderlyingType(elementType) ?? elementType) });
                            continue;
                        }
                        object listObj = miDeConvert.MakeGenericMethod(new Type[1] { elementType }).Invoke(typeC, new object[] { item, childPropertyDivision, childObjectDivision });
                        miAdd.Invoke(instance, new object[1] { listObj });
                    }
                    pi.SetValue(obj, instance);
                }
                else if (type.IsClass)
                {
                    // 其他Entity
                    Type typeC = typeof(ConvertHelper);
                    var miDeConvert = typeC.GetMethod("DeConvert", BindingFlags.Public | BindingFlags.Static);

                    string childPropertyDivision = ConvertHelper.GetChildDivision(propertyDivision);
                    string childObjectDivision = ConvertHelper.GetChildDivision(objectDivision);
                    object childObject = miDeConvert.MakeGenericMethod(new Type[1] { type }).Invoke(typeC, new object[] { value, childPropertyDivision, childObjectDivision });
                    pi.SetValue(obj, childObject);
                }
            }
        }

        /// <summary>
        /// Parses text written by GetValue&lt;T&gt;. An enum goes through its int value, numbers
        /// through Parse in the current culture, a bool is true only for exactly 1, and a DateTime
        /// uses the fixed 14-digit pattern. Any other type returns null. A malformed number or date
        /// throws FormatException out of DeConvert.
        /// </summary>
        private static object GetValue(string value, Type propertyType)
        {
            if (propertyType.IsEnum)
                return Enum.ToObject(propertyType, Convert.ToInt32(value));
            else if (propertyType == typeof(double))
                return double.Parse(value);
            else if (propertyType == typeof(float))
                return float.Parse(value);
            else if (propertyType == typeof(int))
                return int.Parse(value);
            else if (propertyType == typeof(decimal))
                return decimal.Parse(value);
            else if (propertyType == typeof(long))
                return long.Parse(value);
            else if (propertyType == typeof(short))
                return short.Parse(value);
            else if (propertyType == typeof(bool))
                return value == "1";
            else if (propertyType == typeof(DateTime))
            {
                DateTime date = DateTime.ParseExact(value, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                return date;
            }
            else
                return null;
        }
        /// <summary>
        /// Applies the same scalar rules as GetValue&lt;T&gt;, but keyed on the runtime value
        /// rather than the declared type.
        /// </summary>
        private static string GetElementValue(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is bool)
                return ((bool)value) ? "1" : "0";
            if (value is DateTime)
                return ((DateTime)value).ToString("yyyyMMddHHmmss");
            if (value is Enum)
                return Convert.ToInt32(value).ToString();
            return value.ToString();
        }
        /// <summary>
        /// Derives the separator for the next nesting level. A two-character separator gets 1
        /// inserted between its characters. A longer one has its whole middle number parsed and
        /// incremented. For example, XY becomes X1Y, then X2Y, and X9Y becomes X10Y.
        /// </summary>
        private static string GetChildDivision(string division)
        {
            if (division.Length == 2)
            {
                string childDivision = division.Insert(1, "1");
                return childDivision;
            }
            else
            {
                string str = division.Substring(1, division.Length - 2);
                int depth = Convert.ToInt32(str);
                str = division.Replace(str, (depth + 1).ToString());
                return str;
            }
        }
        /// <summary>
        /// 指定类型是否为支持序列化的集合类型 IList or IList<>
        /// </summary>
        /// <param name="type">指定类型</param>
        /// <returns>是否支持序列化</returns>
        public static bool IsList(Type type)
        {
            // Arrays and List<T> pass through IList. Strings never reach this from GetValue or
            // SetValue, because both handle string first.
            if (null == type) throw new ArgumentNullException("{0}".L10nFormat("type"));

            // 是否实现了 IList 接口
            if (typeof(System.Collections.IList).IsAssignableFrom(type))
            {
                return true;
            }

            // 是否实现了 IList<> 接口
            foreach (Type interfaceType in type.GetInterfaces())
            {
                if (interfaceType.IsGenericType && typeof(System.Collections.Generic.IList<>) == interfaceType.GetGenericTypeDefinition())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取集合的真实内部数据类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static Type GetCollectionElementType(Type type)
        {
            if (null == type) throw new ArgumentNullException("{0}".L10nFormat("type"));

            // 优先尝试通过继承 IEnumerable<> 声明查找
            Type iterfaceType = typeof(IEnumerable<>);
            // A List<T> or any generic collection is answered here. The later fallbacks are a
            // dictionary, an int indexer, a typed Add and then object; they only serve non-generic
            // collections, and null means the type isn't enumerable.
            foreach (Type t in type.GetInterfaces())
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == iterfaceType)
                {
                    return t.GetGenericArguments()[0];
                }
            }

            // -----------------------
            // 接口继承查找结束
            // -----------------------

            // 如果是字典接口 - 直接返回 DictionaryEntry 类型
            if (typeof(System.Collections.IDictionary).IsAssignableFrom(type))
            {
                return typeof(System.Collections.DictionaryEntry);
            }

            // 如果是列表接口 - 通过索引器的类型推断类型
            if (typeof(System.Collections.IList).IsAssignableFrom(type))
            {
                foreach (PropertyInfo propInfo in type.GetProperties())
                {
                    if ("Item" == propInfo.Name && typeof(object) != propInfo.PropertyType)
                    {
                        ParameterInfo[] idxParams = propInfo.GetIndexParameters();
                        if (1 == idxParams.Length && typeof(int) == idxParams[0].ParameterType)
                        {
                            return propInfo.PropertyType;
                        }
                    }
                }
            }

            // 如果是集合接口 - 通过 Add 方法参数的类型推断类型
            if (typeof(System.Collections.ICollection).IsAssignableFrom(type))
            {
                foreach (MethodInfo methodInfo in type.GetMethods())
                {
                    if ("Add" == methodInfo.Name)
                    {
                        ParameterInfo[] methodParams = methodInfo.GetParameters();
                        if (1 == methodParams.Length && typeof(object) != methodParams[0].ParameterType)
                            return methodParams[0].ParameterType;
                    }
                }
            }

            // !如果是可迭代的集合接口 - 统一按照 object 对象返回
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                return typeof(object);
            }

            return null;
        }

        /// <summary>
        /// Compares two instances property by property through their text with ZipHelper's
        /// separators. A property that is empty on either side is ignored. For example, Qty 2
        /// against Qty 3 returns false, while Code null against Code A still passes.
        /// </summary>
        public static bool Vaidate<T>(T oldData, T newData)
        {
            bool pass = true;
            Type type = typeof(T);
            List<PropertyInfo> listPropertyInfo = GetTypePropertyInfos(type);
            foreach (PropertyInfo pi in listPropertyInfo)
            {
                string oldValue = ConvertHelper.GetValue<T>(pi, oldData, ZipHelper.PropertyDivision, ZipHelper.ObjectDivision);
                string newValue = ConvertHelper.GetValue<T>(pi, newData, ZipHelper.PropertyDivision, ZipHelper.ObjectDivision);
                if (!string.IsNullOrEmpty(oldValue) && !string.IsNullOrEmpty(newValue))
                {
                    if (oldValue != newValue)
                        pass = false;
                }
            }
            return pass;
        }
    }
}
