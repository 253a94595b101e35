namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The services the application gives the add-ons: encryption of their settings, the clipboard and messages.
    /// </summary>
    public interface IAddOnServices
    {
        string Decrypt(string encryptedValue, string addOnID);

        string Encrypt(string value, string addOnID);

        void SetClipboardText(string text);

        void ShowMessage(string message);
    }
}
