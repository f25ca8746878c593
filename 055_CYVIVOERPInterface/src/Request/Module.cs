/*
 * Registers one shared DefaultUploadExecutor, whose single lock therefore makes all orders run one
 * at a time, and a new HttpWebRequestExecutor for each resolve.
 */
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer.Http;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
namespace CYVIVO.ERPInterface.Request;
public class Module:DomainModule
{
	public override void Initialize(IApp app)
	{
		AppRuntime.Service.Register<IUploadExecutor, DefaultUploadExecutor>(ServiceLifeStyle.Singleton);
		AppRuntime.Service.Register<IErpRequestExecutor, HttpWebRequestExecutor>(ServiceLifeStyle.Transient);
	}
}
