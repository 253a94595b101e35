namespace Daldevel.Mobile.Android
{
    /// <summary>
    /// What the running application is, as the services show it (see ApplicationDescriptor).
    /// </summary>
    public interface IApplicationDescriptor
    {
    }
}
