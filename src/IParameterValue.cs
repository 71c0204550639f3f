namespace TorvaTra.DesignPrinter
{
    /// <summary>
    /// Definition of command line.
    /// </summary>
    public interface IParameterValue
    {
        /// <summary>
        /// Set a parameter from a string value.
        /// </summary>
        /// <param name="value">The string value.</param>
        void SetValue(string value);
    }
}
