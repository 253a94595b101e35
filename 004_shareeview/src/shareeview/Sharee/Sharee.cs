namespace WaykView
{
    /// <summary>
    /// A viewer session as the application drives it: Open initializes, connects and starts it (up to the first step
    /// that fails), Close stops, disconnects and uninitializes it. Each kind of viewer writes the steps.
    /// </summary>
    public abstract class Sharee
    {
        // ==================================================
        // Methods
        // ==================================================
        public Result Open()
        {
            var result = Initialize();

            if (result.Succeeded)
            {
                result = Connect();
            }

            if (result.Succeeded)
            {
                result = Start();
            }

            return result;
        }

        public Result Close()
        {
            Stop();
            Disconnect();
            return Uninitialize();
        }

        protected abstract Result Connect();

        protected virtual Result Disconnect()
        {
            return Result.Success;
        }

        protected virtual Result Initialize()
        {
            return Result.Success;
        }

        protected virtual Result Start()
        {
            return Result.Success;
        }

        protected virtual Result Stop()
        {
            return Result.Success;
        }

        protected virtual Result Uninitialize()
        {
            return Result.Success;
        }
    }
}
