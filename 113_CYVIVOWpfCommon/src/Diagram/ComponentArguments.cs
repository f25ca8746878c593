/*
 * Routes values between the components of one diagram. Each registered output's ValueChanged is
 * handled by scanning every registered parameter's bindings and writing the new value into each
 * input property bound to that output. Parameters and outputs may be added in any order, because
 * matching happens on each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.ComponentModel;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 一张图表上组件之间的连线：一个输出的属性改变时，把值赋给接到它的各输入属性（见 ComponentParameter.Bindings）。
    /// </summary>
    public class ComponentArguments
    {
        private readonly List<ComponentParameter> _parameters = new List<ComponentParameter>();

        public void Add(ComponentParameter parameter)
        {
            _parameters.Add(parameter);
        }

        public void Add(IComponentOutput output)
        {
            output.ValueChanged += Output_ValueChanged;
        }

        private void Output_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var output = (IComponentOutput)sender;
            // The key is the changed property name, a colon, then the qualified type name of the
            // output's component. It must equal a Bindings value exactly. It names a component
            // type, not an instance.
            var key = e.PropertyName + ":" + output.Item.GetType().GetQualifiedName();
            foreach (var parameter in _parameters)
            {
                foreach (var binding in parameter.Bindings)
                {
                    if (binding.Value == key)
                        TypeDescriptor.GetProperties(parameter.Input)[binding.Key]?.SetValue(parameter.Input, e.Value);
                }
            }
        }
    }
}
