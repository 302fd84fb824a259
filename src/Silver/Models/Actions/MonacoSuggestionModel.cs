namespace Silver.Models.Actions
{
    /// <summary>
    /// A variable offered while typing, such as $$Security:UserControllerID$$.
    /// </summary>
    public class MonacoSuggestionModel
    {
        public string Label { get; set; }
        public string InsertText { get; set; }
    }

    /// <summary>
    /// A call of a controller method whose result is used as a value.
    /// </summary>
    public class MethodCallerAction
    {
        public string MethodName { get; set; }
    }
}
