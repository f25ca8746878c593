/*
 * Base control for a diagram component. A subclass calls UseProperty, UseInput and UseOutput to
 * create its settings panel, input and output, and each is linked back to this component; a second
 * call replaces the earlier object. Layout code reaches them through IComponentItem. The
 * Serialize/Deserialize pairs save and restore the panel's text and the input's bindings, and Run
 * and Close call overridable hooks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 组件：图表（控制台）上的一个控件。它带着自己的属性面板（UseProperty）、接收其它组件输出的输入（UseInput）
    /// 和它的输出（UseOutput）；查看器打开布局后运行它（Run），刷新时调用 Refresh。
    /// </summary>
    public class ComponentItem : UserControl, IComponentItem
    {
        private ComponentProperty _property;
        private IComponentInput _input;
        private IComponentOutput _output;

        /// <summary>
        /// 输入的参数：输入的每个属性接到哪个组件的哪个输出；组件没有输入时为 null。
        /// </summary>
        public ComponentParameter Parameter { get; private set; }

        ComponentProperty IComponentItem.ComponentProperty => _property;

        IComponentInput IComponentItem.Input => _input;

        IComponentOutput IComponentItem.Output => _output;

        protected T UseProperty<T>() where T : ComponentProperty, new()
        {
            var property = new T();
            property.Item = this;
            _property = property;
            return property;
        }

        /// <summary>
        /// 输入的属性赋值时发出 PropertyChanged，组件据此更新。
        /// </summary>
        protected T UseInput<T>() where T : class, IComponentInput
        {
            // Created as a proxy so that setting its virtual properties raises notifications,
            // which requires T to be a non-sealed class the proxy can derive from.
            var input = ComponentProxy.Create<T>();
            input.Item = this;
            _input = input;
            // Only UseInput creates Parameter. A component without an input therefore has no
            // bindings to save or read.
            Parameter = new ComponentParameter(input);
            return input;
        }

        /// <summary>
        /// 输出的属性赋值时发出 ValueChanged，接到它的输入随之更新。
        /// </summary>
        protected T UseOutput<T>() where T : class, IComponentOutput
        {
            var output = ComponentProxy.Create<T>();
            output.Item = this;
            _output = output;
            return output;
        }

        public void Run()
        {
            OnRun();
        }

        protected virtual void OnRun()
        {
        }

        public void Close()
        {
            OnClose();
        }

        protected virtual void OnClose()
        {
        }

        public virtual void Refresh()
        {
        }

        public void DeserializeProperty(string data)
        {
            _property?.Deserialize(data);
        }

        public void DeserializeParameter(string data)
        {
            if (Parameter != null && !string.IsNullOrEmpty(data))
            {
                // Saved entries are merged into the existing bindings, overwriting equal keys,
                // rather than replacing the dictionary.
                foreach (var binding in JsonConvert.DeserializeObject<Dictionary<string, string>>(data))
                    Parameter.Bindings[binding.Key] = binding.Value;
            }
        }

        public string SerializeProperty()
        {
            return _property?.Serialize();
        }

        public string SerializeParameter()
        {
            // Bindings is written as a JSON object of input property name to output key, the form
            // DeserializeParameter reads back.
            return Parameter == null ? null : JsonConvert.SerializeObject(Parameter.Bindings);
        }
    }
}
