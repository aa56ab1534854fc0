// Stand-in for the BIOS library's PLDM attribute table (Torritix.TrustedDevice.SMBiosTableLib),
// which is not here: it loads the PLDM attributes of the BIOS file through the raw command.
namespace Torritix.TrustedDevice.SMBiosTableLib
{
    using System.Collections.Generic;
    using System.Threading;
    using Torritix.TrustedDevice.Common.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand;

    /// <summary>
    /// The PLDM attribute table.
    /// </summary>
    public interface IPldmAttributeTable
    {
        /// <summary>
        /// Gets each loaded attribute's type and current value by its name.
        /// </summary>
        IReadOnlyDictionary<string, (PldmAttributeType Type, string Value)> Attributes { get; }

        /// <summary>
        /// Loads the attributes from the BIOS.
        /// </summary>
        /// <param name="forceReload">whether to load again a table that is loaded already.</param>
        /// <param name="cancellationToken">stops the load.</param>
        void LoadPldmTables(bool forceReload, CancellationToken cancellationToken);

        /// <summary>
        /// Empties the table.
        /// </summary>
        void ResetPldmTables();
    }

    /// <summary>
    /// The PLDM attribute table.
    /// </summary>
    public class PldmAttributeTable : IPldmAttributeTable
    {
        private readonly Dictionary<string, (PldmAttributeType Type, string Value)> attributes =
            new Dictionary<string, (PldmAttributeType Type, string Value)>();

        private readonly ITorritixRawCommand rawCommand;

        private readonly ILogHelper logHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="PldmAttributeTable"/> class.
        /// </summary>
        /// <param name="rawCommand">the raw command that reads the BIOS.</param>
        /// <param name="logHelper">the logger, or null.</param>
        public PldmAttributeTable(ITorritixRawCommand rawCommand, ILogHelper logHelper)
        {
            this.rawCommand = rawCommand;
            this.logHelper = logHelper;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, (PldmAttributeType Type, string Value)> Attributes => this.attributes;

        /// <inheritdoc />
        public void LoadPldmTables(bool forceReload, CancellationToken cancellationToken)
        {
            if (!forceReload && this.attributes.Count > 0)
            {
                return;
            }

            this.attributes.Clear();
            foreach (var (name, type, value) in this.rawCommand.ReadPldmAttributes())
            {
                cancellationToken.ThrowIfCancellationRequested();
                this.attributes[name] = (type, value);
            }

            this.logHelper?.LogDebug($"PLDM tables: {this.attributes.Count} attributes loaded");
        }

        /// <inheritdoc />
        public void ResetPldmTables()
        {
            this.attributes.Clear();
        }
    }

    /// <summary>
    /// A PLDM attribute's value.
    /// </summary>
    public class PldmConsolidatedValue : IPldmConsolidatedValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PldmConsolidatedValue"/> class.
        /// </summary>
        /// <param name="currentValue">the attribute's current value.</param>
        public PldmConsolidatedValue(string currentValue)
        {
            this.CurrentValue = currentValue;
        }

        /// <inheritdoc />
        public string CurrentValue { get; }
    }
}

namespace Torritix.TrustedDevice.SMBiosTableLib.Interfaces
{
    /// <summary>
    /// A PLDM attribute's value.
    /// </summary>
    public interface IPldmConsolidatedValue
    {
        /// <summary>
        /// Gets the attribute's current value.
        /// </summary>
        string CurrentValue { get; }
    }
}
