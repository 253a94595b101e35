namespace WaykView
{
    public class Error
    {
        // ==================================================
        // Constructors
        // ==================================================
        public Error(int code, string message)
        {
            this.Code = code;
            this.Message = message;
        }

        public Error(string message)
            : this(0, message)
        {
        }

        public Error(int code)
            : this(code, null)
        {
        }

        // ==================================================
        // Properties
        // ==================================================
        public int Code { get; set; }
        public string Message { get; set; }
    }

    public class Result
    {
        // ==================================================
        // Constructors
        // ==================================================
        public Result(bool succeeded, Error error)
        {
            this.Succeeded = succeeded;
            this.Error = error;
        }

        public Result(bool succeeded)
            : this(succeeded, null)
        {
        }

        public Result(Error error)
            : this(error == null, error)
        {
        }

        // ==================================================
        // Properties
        // ==================================================
        public static readonly Result Failure = new Result(new Error(1, "Failure"));
        public static readonly Result Success = new Result(true);
        public Error Error { get; set; }
        public bool Succeeded { get; set; }
    }
}
