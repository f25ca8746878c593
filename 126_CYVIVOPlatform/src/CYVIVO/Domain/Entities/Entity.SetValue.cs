/*
 * Protected shorthand that entity subclasses call to write a typed managed property.
 */
namespace CYVIVO.Domain
{
    public abstract partial class Entity
    {
        /// <summary>
        /// 设置托管属性的值（同 SetProperty）
        /// </summary>
        protected void SetValue<T>(Property<T> property, T value)
        {
            this.SetProperty(property, value);
        }
    }
}
