namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ISvgConverterService
    {
    }
}
