namespace TorvaTra.DesignPrinter
{
    /// <summary>
    /// Interface for database or other access.
    /// </summary>
    public interface IConnection : IParameterValue
    {
        /// <summary>
        /// Gets the connection name.
        /// </summary>
        /// <value>
        /// The connection name.
        /// </value>
        string ConnectionName { get; set; }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <value>
        /// The connection string.
        /// </value>
        string ConnectionString { get; set; }
    }
}
