/*
 * Builds input and output objects as Castle DynamicProxy class proxies. The interceptor runs each
 * call, then reports any one-argument setter to the object if it implements IPropertySetNotifier.
 * Only virtual members are intercepted.
 */
using Castle.DynamicProxy;
using System;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 建组件的输入、输出对象：赋值 virtual 属性后，输入发出 PropertyChanged，输出发出 ValueChanged。
    /// </summary>
    internal interface IPropertySetNotifier
    {
        void OnPropertySet(string propertyName, object value);
    }

    internal static class ComponentProxy
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        public static T Create<T>() where T : class
        {
            return Generator.CreateClassProxy<T>(new SetterInterceptor());
        }

        private class SetterInterceptor : IInterceptor
        {
            public void Intercept(IInvocation invocation)
            {
                invocation.Proceed();
                var name = invocation.Method.Name;
                // Example: set_Speed(5) yields OnPropertySet("Speed", 5), while indexer setters
                // take two arguments and are skipped.
                if (!name.StartsWith("set_") || invocation.Arguments.Length != 1) return;
                name = name.Substring(4);
                (invocation.Proxy as IPropertySetNotifier)?.OnPropertySet(name, invocation.Arguments[0]);
            }
        }
    }
}
