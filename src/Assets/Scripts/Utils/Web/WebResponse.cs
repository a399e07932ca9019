namespace BoardKings.Utils.Web
{
    /// <summary>
    /// Outcome of a web request: its result when it succeeded, else the error.
    /// </summary>
    public class WebResponse<T>
    {
        public bool IsSuccess { get; private set; }
        public T Result { get; private set; }
        public long ResponseCode { get; private set; }
        public string ErrorMessage { get; private set; }

        public WebResponse(bool isSuccess, T result, long responseCode, string errorMessage)
        {
            IsSuccess = isSuccess;
            Result = result;
            ResponseCode = responseCode;
            ErrorMessage = errorMessage;
        }
    }
}
