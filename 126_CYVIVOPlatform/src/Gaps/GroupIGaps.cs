using System;
using System.Collections.Generic;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 领域模型：不入库的普通数据模型（视图、传输用）的基类
    /// </summary>
    [Serializable]
    public abstract class DomainModel
    {
    }

    /// <summary>
    /// 标记模型的字段由实体 <typeparamref name="T"/> 映射而来
    /// </summary>
    public interface IMapFrom<T>
    {
    }
}

namespace CYVIVO.Configuration
{
    /// <summary>
    /// 启动时的配置管理：模块在它上面链式设置（如文件存储、下载的提供者），读取设置用 <see cref="Config"/>
    /// </summary>
    public class ConfigManager
    {
        public ConfigManager() : this(AppRuntime.Config) { }

        public ConfigManager(AppConfig config)
        {
            this.Config = config;
        }

        /// <summary>
        /// 应用的设置
        /// </summary>
        public AppConfig Config { get; }
    }
}

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 命令的分组（界面上命令按组排放；元数据中以 int 保存）
    /// </summary>
    public enum CommandGroupType
    {
        File, Edit, Operator, Scm, System,
        Add, Create, CreateOrUpdate, Delete, CRUD, DraftEdit, DataEditor, CommonEditGroup,
        Data, DataOperation, Import, Export, QueryGroup, Security, Information, About,
        Menus, Toolbar, Context, ButtonGroup, TreeListCommandGroup, ManagerGroup, Combination,
        AuxiliaryOperation, Business, Custom, Default, Generic, Normal, OperateTask, Operation, Processing, Production,
        工具,
    }

    /// <summary>
    /// 桌面客户端的命令登记：客户端启动时把默认命令、查询命令的类型加入这里
    /// </summary>
    public static class WPFCommandNames
    {
        /// <summary>
        /// 全部默认命令的类型
        /// </summary>
        public static List<Type> AllDefaultCommands { get; } = new List<Type>();

        /// <summary>
        /// 查询界面的命令类型
        /// </summary>
        public static List<Type> QueryCommands { get; } = new List<Type>();
    }
}

namespace CYVIVO.Data
{
    /// <summary>
    /// 数据读取器的扩展：把结果行读成对象
    /// </summary>
    public static class DataReaderExtension
    {
        /// <summary>
        /// 逐行读出对象：列按名称（不分大小写、不计下划线）填入可写的同名属性，空值不填；
        /// 值按属性类型转换（可空类型取其基础类型，枚举可由数值或名称转换）
        /// </summary>
        public static List<T> ToList<T>(this System.Data.IDataReader reader) where T : new()
        {
            var result = new List<T>();
            if (reader == null) return result;
            static string Key(string name) => name.Replace("_", string.Empty).ToUpperInvariant();
            var properties = new Dictionary<string, System.Reflection.PropertyInfo>();
            foreach (var p in typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (p.CanWrite && p.GetIndexParameters().Length == 0 && p.SetMethod != null && p.SetMethod.IsPublic)
                    properties[Key(p.Name)] = p;
            }
            var columns = new System.Reflection.PropertyInfo[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
                properties.TryGetValue(Key(reader.GetName(i)), out columns[i]);

            while (reader.Read())
            {
                var item = new T();
                for (int i = 0; i < columns.Length; i++)
                {
                    var property = columns[i];
                    if (property == null || reader.IsDBNull(i)) continue;
                    property.SetValue(item, ConvertValue(reader.GetValue(i), property.PropertyType));
                }
                result.Add(item);
            }
            return result;
        }

        private static object ConvertValue(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum)
            {
                if (value is string text) return Enum.Parse(target, text, true);
                return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), System.Globalization.CultureInfo.InvariantCulture));
            }
            if (target == typeof(Guid)) return value is Guid g ? g : Guid.Parse(value.ToString());
            return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
