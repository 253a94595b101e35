namespace Daldevel.TrueKeyManagement
{
    public interface ITrueKeyUI
    {
        // Answers 3, 4, ... stand for the devices offered, in their order.
        enum Answer
        {
            Check,
            Resend,
            Email,
            Cancel = -1
        }

        Answer AskToChooseOob(string[] deviceNames, string username, Answer[] answers);

        Answer AskToWaitForEmail(string username, Answer[] answers);

        Answer AskToWaitForOob(string deviceName, string username, Answer[] answers);
    }
}
