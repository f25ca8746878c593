using System.Reflection;
using CYVIVO.Common;
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.Rdb;
using CYVIVO.Common.Configs;
using CYVIVO.Options;
using CYVIVO.Messages;
using CYVIVO.Common.Notifications;
using CYVIVO.Common.LoginTracables;

namespace CYVIVO.Dashboard
{
	class Module : DomainModule
	{
        /// <summary>
        /// This module registers nothing at start-up.
        /// </summary>
        public override void Initialize(IApp app)
        {

		}
    }
}
