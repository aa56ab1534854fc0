namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    /// <summary>
    /// Custom tokens.
    /// </summary>
    public enum CustomToken
    {
        /// <summary>
        /// Active boot list token.
        /// </summary>
        ActiveBootList = 0xEFF0,

        /// <summary>
        /// Admin password state token.
        /// </summary>
        AdminPasswordState = 0xEFF1
    }
}
