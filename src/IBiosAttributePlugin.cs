namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Management;
    using System.Threading;
    using Torritix.TrustedDevice.Common;
    using Torritix.TrustedDevice.Common.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand;
    using Torritix.TrustedDevice.SMBiosTableLib.Interfaces;

    /// <summary>
    /// Plugin subcomponent responsible for the logic related to BIOS attributes.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Token", Justification = "Token is the agreed upon term here.")]
    public interface IBiosAttributePlugin : ITrustedDevicePluginBase, IDataProvider
    {
        /// <summary>
        /// Gets the value of the specified BIOS attribute.
        /// </summary>
        /// <param name="token">BIOS attribute's token ID.</param>
        /// <returns>
        /// A BIOS Attribute value object.
        /// </returns>
        IBiosAttributeValue GetValue(IAttributeTokenHandle token);

        /// <summary>
        /// Gets the value of the specified BIOS attribute.
        /// </summary>
        /// <param name="token">BIOS attribute's token ID.</param>
        /// <returns>
        /// A BIOS Attribute value object.
        /// </returns>
        IBiosAttributeValue GetValue(ushort token);

        /// <summary>
        /// Gets the value of the specified custom BIOS attribute.
        /// </summary>
        /// <param name="customToken">custom token ID.</param>
        /// <returns>A BIOS Attribute value object.</returns>
        IBiosAttributeValue GetValue(CustomToken customToken);

        /// <summary>
        /// Gets all the supported tokens on the current platform.
        /// </summary>
        /// <returns>A collection of all bios tokens supported on the system.</returns>
        IEnumerable<IAttributeTokenHandle> GetSupportedTokens();

        /// <summary>
        /// Gets the list of all PLDM attribute names.
        /// </summary>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> from the caller to cancel the method.</param>
        /// <returns>a collection of PLDM attribute names.</returns>
        IEnumerable<string> GetPldmAttributeNames(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the <see cref="PldmAttributeType"/> by passing in the Attribute Name.
        /// </summary>
        /// <param name="attributeName">the attribute name.</param>
        /// <returns>The attribute type.</returns>
        PldmAttributeType GetPldmAttributeType(string attributeName);

        /// <summary>
        /// Gets the PLDM Attribute Value.
        /// </summary>
        /// <param name="wmiHelper">the WMI helper.</param>
        /// <param name="wmiEnumerator">the WMI enumerator.</param>
        /// <param name="attributeName">the attribute name.</param>
        /// <returns>the PLDM consolidated value.</returns>
        IPldmConsolidatedValue GetPldmAttributeValue(
            IWmiHelperWrapper wmiHelper,
            IEnumerator<ManagementBaseObject> wmiEnumerator,
            string attributeName);
    }
}
