/*
 * Registers a domain module for the job assembly; its Initialize returns at once and sets nothing
 * up.
 */
using CYVIVO.Modules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Reflection;

namespace CYVIVO.ZalreFen.Job
{
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            return;
        }
    }
}
