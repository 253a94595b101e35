namespace Daldevel.Protocols
{
    /// <summary>
    /// Makes the secrets handed to the protocol clients.
    /// </summary>
    public static class SecretStringUtils
    {
        public static SecretString FromString(string value)
        {
            return value == null ? null : new SecretString(value);
        }
    }
}
