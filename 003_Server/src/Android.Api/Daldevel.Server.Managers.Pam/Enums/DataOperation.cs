namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum DataOperation
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// Create
        /// </summary>
        Create = 1,

        /// <summary>
        /// Read
        /// </summary>
        Read = 2,

        /// <summary>
        /// Update
        /// </summary>
        Update = 3,

        /// <summary>
        /// Delete
        /// </summary>
        Delete = 4

    }
}
