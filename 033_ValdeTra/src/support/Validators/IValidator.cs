namespace ValdeTra.support.Validators
{
    /// <summary>
    /// Checks text typed by the user before it is parsed into a field value.
    /// </summary>
    public interface IValidator
    {
        bool IsValidInput(string input);
    }
}
