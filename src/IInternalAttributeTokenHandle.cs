namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    using Torritix.TrustedDevice.SMBiosTableLib;

    /// <summary>
    /// Interface abstracting away BIOS attributes.
    /// </summary>
    public interface IInternalAttributeTokenHandle
    {
        /// <summary>
        /// The token handle itself.
        /// </summary>
        IBiosAttributeToken TokenHandle { get; }
    }
}
