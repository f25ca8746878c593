using System;
using System.Collections.Generic;

namespace CYVIVO.Common.Prints
{
    /// <summary>
    /// 打印类接口：打印的实体类型、数据集属性与数据转换
    /// </summary>
    public interface IPrintable
    {
        /// <summary>
        /// 实体类型
        /// </summary>
        Type EntityType { get; }

        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 数据集分隔符
        /// </summary>
        char Separator { get; }

        /// <summary>
        /// 获取打印主数据集简单数据
        /// </summary>
        IEnumerable<object> GetSimpleDatas();

        /// <summary>
        /// 获取打印数据集属性
        /// </summary>
        IEnumerable<string> GetPropertys(Type type = null);

        /// <summary>
        /// 将数据转换为指定分隔符的字符串
        /// </summary>
        string ConverterData(object data);

        /// <summary>
        /// 打印完成后的处理
        /// </summary>
        void Printed(IEnumerable<object> datas);
    }

    /// <summary>
    /// 标签打印类接口
    /// </summary>
    public interface ILabelPrintable : IPrintable
    {
    }

    /// <summary>
    /// 单据打印类接口
    /// </summary>
    public interface IBillPrintable : IPrintable
    {
        /// <summary>
        /// 获取此实体打印时纵向数据集属性
        /// </summary>
        IEnumerable<string> GetListPropertys(Type type = null);
    }
}
