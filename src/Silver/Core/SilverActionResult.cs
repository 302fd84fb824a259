/*
 * Carries the result of an action: Ok or Error, a message, a list of collected errors and an
 * optional result object.
 */
namespace Silver.Core
{
    /// <summary>
    /// The outcome of an action, with its errors and what it produced.
    /// </summary>
    public class SilverActionResult
    {
        public enum SilverActionsResults { Ok, Error }

        /// <summary>
        /// A result built with this constructor has Result Ok, the enum's first member, and an
        /// empty Errors list.
        /// </summary>
        public SilverActionResult()
        {
        }

        public SilverActionResult(SilverActionsResults result, Errors errors, string message, object resultObject = null)
        {
            Result = result;
            // A null errors argument becomes an empty list, so Errors is non-null after either
            // constructor.
            Errors = errors ?? new Errors();
            Message = message;
            ResultObject = resultObject;
        }

        public SilverActionsResults Result { get; set; }
        public Errors Errors { get; set; } = new Errors();
        public string Message { get; set; }
        public object ResultObject { get; set; }
    }

    public class Errors : List<Error>
    {
    }

    public class Error
    {
        public Error(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
