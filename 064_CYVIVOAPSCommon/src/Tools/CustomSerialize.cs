/*
 * Gives row models custom binary serialization that stores their public properties by name, plus
 * static helpers that turn objects into Base64 BinaryFormatter text and back. GetObjectData writes
 * the properties, and the protected constructor matches each stored entry back to a property.
 * Properties marked UnSerialized are skipped both when writing and when reading.
 */
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using CYVIVO.APS.Common.Tools;
namespace CYVIVO.APS.Common.Tools
{
    [Serializable]
    public class CustomSerialize : CustomDataRowModel, ISerializable
    {
        #region 构造
        public CustomSerialize() { }
        /// <summary>
        /// Implicitly runs the CustomDataRowModel constructor, so propertyErrors exists after
        /// deserialization. An entry is restored only into a property with the same name whose
        /// declared type equals the recorded type. AddValue records the value's runtime type, so a
        /// null or a subtype value leaves the property at its default.
        /// </summary>
        protected CustomSerialize(SerializationInfo info, StreamingContext context)
        {
            var type = this.GetType();
            var properties = type.GetProperties(
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                foreach (var propertyInfo in properties)
                {
                    //带有[UnSerialized]特性的属性不参与反序列化
                    var attr = propertyInfo.GetCustomAttribute(typeof(UnSerializedAttribute));
                    if (attr == null && propertyInfo.Name == enumerator.Name && propertyInfo.PropertyType == enumerator.ObjectType)
                    {
                        var value = info.GetValue(propertyInfo.Name, propertyInfo.PropertyType);
                        propertyInfo.SetValue(this, value);
                        break;
                    }
                }
                System.Diagnostics.Debug.WriteLine(enumerator.Name + ";" + enumerator.Value?.ToString());
            }
        }
        #endregion

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // 得到对应的属性
            var type = GetType();
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var propertyInfo in properties)
            {
                //带有[UnSerialized]特性的属性不参与序列化
                var attr = propertyInfo.GetCustomAttribute(typeof(UnSerializedAttribute));
                // The DeclaringType check keeps only properties declared on CustomSerialize or a
                // subclass, so PersistenceStatus and RowErrorMsg from CustomDataRowModel are not
                // written.
                if (attr == null&& typeof(CustomSerialize).IsAssignableFrom(propertyInfo.DeclaringType))
                {
                    info.AddValue(propertyInfo.Name, propertyInfo.GetValue(this));
                }
            }
        }

        #region 反序列化
        public static T Deserialize<T>(string context) where T : class
        {
            T model = null;
            // Blank text returns null without attempting Base64 decoding.
            if (context.Trim() == "") return model;

            var format = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(context)))
            {
                stream.Seek(0, SeekOrigin.Begin);
                model = (T)format.Deserialize(stream);
                stream.Close();
            }
            return model;
        }
        #endregion
        #region 序列化
        public static string Serialize<T>(T obj)
        {
            string result = string.Empty;
            var bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                result = Convert.ToBase64String(ms.GetBuffer());
            }
            return result;
        }
        #endregion

    }
}
