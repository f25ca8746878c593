/*
 * Serializable Customer subclass marked as a root entity that adds no members of its own.
 */
using System;
using CYVIVO.Rbac;

namespace CYVIVO.CSM.Customers
{
    [Serializable]
    [RootEntity]
    public class CustomerCountry : Customer
    {
        public CustomerCountry()
        {
        }
    }
}
