/*
 * Marks a property that CustomSerialize skips when writing and reading.
 */
using System;
namespace CYVIVO.APS.Common.Tools
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class UnSerializedAttribute : Attribute
    {

    }
}
