// Stand-in for the BIOS library's command (Torritix.TrustedDevice.SMBiosTableLib), which is not
// here: it answers the plug-in's look-ups from the token table, the raw command and the PLDM table.
namespace Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Threading;
    using Torritix.TrustedDevice.Common.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib.Tokens;

    /// <summary>
    /// A PLDM attribute's type.
    /// </summary>
    public enum PldmAttributeType
    {
        /// <summary>
        /// One of a list of values.
        /// </summary>
        Enumeration,

        /// <summary>
        /// A string.
        /// </summary>
        String,

        /// <summary>
        /// A password.
        /// </summary>
        Password,

        /// <summary>
        /// An integer.
        /// </summary>
        Integer
    }

    /// <summary>
    /// Looks up BIOS tokens and PLDM attributes.
    /// </summary>
    public interface ITorritixCommand
    {
        /// <summary>
        /// Reads the token table again.
        /// </summary>
        void RefreshAttributeTokens();

        /// <summary>
        /// Gets the tokens of the table.
        /// </summary>
        /// <returns>the tokens.</returns>
        IEnumerable<IBiosAttributeToken> GetSupportedTokens();

        /// <summary>
        /// Gets a token of the table.
        /// </summary>
        /// <param name="token">the token's id.</param>
        /// <returns>the token.</returns>
        IBiosAttributeToken GetAttributeToken(ushort token);

        /// <summary>
        /// Reads a token's current value.
        /// </summary>
        /// <param name="token">the token.</param>
        /// <returns>the value and its range.</returns>
        IBiosAttributeData GetCurrentValue(IBiosAttributeToken token);

        /// <summary>
        /// Reads the active boot list.
        /// </summary>
        /// <returns>the boot list.</returns>
        BootList GetActiveBootList();

        /// <summary>
        /// Reads whether an admin password is set.
        /// </summary>
        /// <returns>true when one is set.</returns>
        bool IsAdminPasswordEnabled();

        /// <summary>
        /// Gets the PLDM attributes' names.
        /// </summary>
        /// <param name="cancellationToken">stops the look-up.</param>
        /// <returns>the names.</returns>
        IEnumerable<string> GetPldmAttributeNames(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a PLDM attribute's type.
        /// </summary>
        /// <param name="attributeName">the attribute's name.</param>
        /// <returns>the type.</returns>
        PldmAttributeType GetPldmAttributeType(string attributeName);

        /// <summary>
        /// Gets a PLDM attribute's value.
        /// </summary>
        /// <param name="wmiHelper">the WMI helper.</param>
        /// <param name="wmiEnumerator">the WMI enumerator.</param>
        /// <param name="attributeName">the attribute's name.</param>
        /// <returns>the value.</returns>
        IPldmConsolidatedValue GetPldmAttributeValue(
            IWmiHelperWrapper wmiHelper,
            IEnumerator<ManagementBaseObject> wmiEnumerator,
            string attributeName);
    }

    /// <summary>
    /// Looks up BIOS tokens and PLDM attributes.
    /// </summary>
    public class TorritixCommand : ITorritixCommand
    {
        /// <summary>
        /// The code of a token or attribute that the BIOS lacks.
        /// </summary>
        private const int NotFound = 1168;

        private readonly SMBiosTable smbiosTable;

        private readonly ITorritixRawCommand rawCommand;

        private readonly IPldmAttributeTable pldmAttributeTable;

        private IList<IBiosAttributeToken> tokens = new List<IBiosAttributeToken>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TorritixCommand"/> class.
        /// </summary>
        /// <param name="smbiosTable">the token table.</param>
        /// <param name="rawCommand">the raw command that reads the BIOS.</param>
        /// <param name="pldmAttributeTable">the PLDM attribute table.</param>
        public TorritixCommand(SMBiosTable smbiosTable, ITorritixRawCommand rawCommand, IPldmAttributeTable pldmAttributeTable)
        {
            this.smbiosTable = smbiosTable;
            this.rawCommand = rawCommand;
            this.pldmAttributeTable = pldmAttributeTable;
        }

        /// <inheritdoc />
        public void RefreshAttributeTokens()
        {
            this.tokens = this.smbiosTable.ReadTokens();
        }

        /// <inheritdoc />
        public IEnumerable<IBiosAttributeToken> GetSupportedTokens()
        {
            return this.tokens;
        }

        /// <inheritdoc />
        public IBiosAttributeToken GetAttributeToken(ushort token)
        {
            return this.tokens.FirstOrDefault(item => item.Token == token)
                ?? throw new TorritixCommandException(NotFound);
        }

        /// <inheritdoc />
        public IBiosAttributeData GetCurrentValue(IBiosAttributeToken token)
        {
            var (value, min, max) = this.rawCommand.ReadTokenValue(token.Token);

            return token.IsBoolean
                ? new BiosAttributeData(value != 0, value, min, max)
                : new BiosAttributeData(value, value, min, max);
        }

        /// <inheritdoc />
        public BootList GetActiveBootList()
        {
            return (BootList)this.rawCommand.ReadActiveBootList();
        }

        /// <inheritdoc />
        public bool IsAdminPasswordEnabled()
        {
            return this.rawCommand.ReadAdminPasswordState();
        }

        /// <inheritdoc />
        public IEnumerable<string> GetPldmAttributeNames(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return this.pldmAttributeTable.Attributes.Keys.ToList();
        }

        /// <inheritdoc />
        public PldmAttributeType GetPldmAttributeType(string attributeName)
        {
            return this.pldmAttributeTable.Attributes[attributeName].Type;
        }

        /// <summary>
        /// Gets a PLDM attribute's value; with no WMI here, it is the value that the BIOS file holds.
        /// </summary>
        /// <param name="wmiHelper">the WMI helper.</param>
        /// <param name="wmiEnumerator">the WMI enumerator.</param>
        /// <param name="attributeName">the attribute's name.</param>
        /// <returns>the value.</returns>
        public IPldmConsolidatedValue GetPldmAttributeValue(
            IWmiHelperWrapper wmiHelper,
            IEnumerator<ManagementBaseObject> wmiEnumerator,
            string attributeName)
        {
            return this.pldmAttributeTable.Attributes.TryGetValue(attributeName, out var attribute)
                ? new PldmConsolidatedValue(attribute.Value)
                : throw new TorritixCommandException(NotFound);
        }
    }

    /// <summary>
    /// A failed BIOS command.
    /// </summary>
    public class TorritixCommandException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TorritixCommandException"/> class.
        /// </summary>
        /// <param name="code">the failure's code.</param>
        public TorritixCommandException(int code)
            : base($"BIOS command failed with code {code}")
        {
            this.Code = code;
        }

        /// <summary>
        /// Gets the failure's code.
        /// </summary>
        public int Code { get; }
    }
}
