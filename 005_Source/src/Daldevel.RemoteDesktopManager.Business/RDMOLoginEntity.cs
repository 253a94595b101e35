namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of a login to the online service: the result, the signed-in user and the messages the service sent.
    /// </summary>
    public class RDMOLoginEntity
    {
        public RDMOMessage[] Messages { get; set; }

        public RDMOLoginResult Result { get; set; }

        public bool UserCanceled { get; set; }

        public RDMOUserInfo UserInfo { get; set; }
    }
}
