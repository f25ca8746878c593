/*
 * A ValidationException that only passes its message to the base constructor, so it can be caught
 * apart from other validation errors.
 */
using System;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wfc.WorkflowCore.Commands
{
    /// <summary>
    /// 要操作的对象不存在
    /// </summary>
    [Serializable]
    public class ObjectNullException : ValidationException
    {
        public ObjectNullException(string message) : base(message)
        {
        }
    }
}
