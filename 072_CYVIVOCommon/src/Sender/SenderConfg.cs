/*
 * Abstract base for sender configuration entities. PushPlugController stores a new instance's
 * ToString as the initial config string, and later passes the stored string back through
 * Initialize.
 */
using System;
using System.Text.Json.Serialization;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Sender
{
    [Serializable]
    [RootEntity]
    public abstract class SenderConfg : DataEntity
    {
        public abstract void Initialize(string value);

        public virtual string DisplayValue()
        {
            return "NVL";
        }
    }
}
