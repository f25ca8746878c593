namespace CYVIVO.ZalreFen.InfDataEntitys.Download{
}
