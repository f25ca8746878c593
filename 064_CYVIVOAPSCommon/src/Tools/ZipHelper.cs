namespace CYVIVO.APS.Common.Tools
{
}
