namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    using System.Diagnostics.CodeAnalysis;
    using Torritix.TrustedDevice.Common;

    /// <summary>
    /// A BIOS Attribute Value interface.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Min", Justification = "This is part of the Yellowbrick API.")]
    public interface IBiosAttributeValue
    {
        /// <summary>
        /// Gets the BIOS Attribute Value.
        /// </summary>
        Variant<bool, ushort> Value { get; }

        /// <summary>
        /// Gets the BIOS Attribute Minimum Value.
        /// </summary>
        ushort MinValue { get; }

        /// <summary>
        /// Gets the BIOS Attribute Maximum Value.
        /// </summary>
        ushort MaxValue { get; }
    }
}
