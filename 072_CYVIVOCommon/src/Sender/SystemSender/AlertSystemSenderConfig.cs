/*
 * Abstract base for system-sender configuration view models that are filled from a string through
 * Initialize. DisplayValue returns "NVL" unless overridden.
 */
using CYVIVO.Domain;
namespace CYVIVO.Common.Sender.SystemSender
{
    using Domain;
    using ManagedProperty;
    using System;

    [Serializable]
    [RootEntity]
    public abstract class AlertSystemSenderConfig : ViewModel
    {
        public abstract void Initialize(string value);

        public virtual string DisplayValue()
        {
            return "NVL";
        }
    }
}
