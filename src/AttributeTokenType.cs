namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    /// <summary>
    /// Attribute token type enum.
    /// </summary>
    public enum AttributeTokenType
    {
        /// <summary>
        /// Attribute is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Attribute is boolean.
        /// </summary>
        Boolean = 1,

        /// <summary>
        /// Attribute is variable.
        /// </summary>
        Variable
    }
}
