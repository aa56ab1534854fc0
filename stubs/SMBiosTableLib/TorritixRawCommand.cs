// Stand-in for the BIOS library's raw command (Torritix.TrustedDevice.SMBiosTableLib), which is
// not here: it opens the BIOS file that SMBiosReader reads and looks its items up.
namespace Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Reads the BIOS.
    /// </summary>
    public interface ITorritixRawCommand : IDisposable
    {
        /// <summary>
        /// Opens the device.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Reads a token's current value and range.
        /// </summary>
        /// <param name="token">the token's id.</param>
        /// <returns>the value, the minimum and the maximum.</returns>
        (ushort Value, ushort Min, ushort Max) ReadTokenValue(ushort token);

        /// <summary>
        /// Reads the active boot list.
        /// </summary>
        /// <returns>the boot list's number.</returns>
        ushort ReadActiveBootList();

        /// <summary>
        /// Reads whether an admin password is set.
        /// </summary>
        /// <returns>true when one is set.</returns>
        bool ReadAdminPasswordState();

        /// <summary>
        /// Reads the PLDM attributes.
        /// </summary>
        /// <returns>each attribute's name, type and current value.</returns>
        IEnumerable<(string Name, PldmAttributeType Type, string Value)> ReadPldmAttributes();
    }

    /// <summary>
    /// Reads the BIOS.
    /// </summary>
    public sealed class TorritixRawCommand : ITorritixRawCommand
    {
        /// <summary>
        /// The code of a value that the BIOS lacks.
        /// </summary>
        private const int ValueNotFound = 1168;

        private IList<string[]> items;

        /// <inheritdoc />
        public void Initialize()
        {
            this.items = new SMBiosReader().ReadItems();
        }

        /// <inheritdoc />
        public (ushort Value, ushort Min, ushort Max) ReadTokenValue(ushort token)
        {
            var words = this.Find("token", item => SMBiosReader.ParseNumber(item[1]) == token);

            return words[2] == "bool"
                ? (SMBiosReader.ParseNumber(words[3]), (ushort)0, (ushort)1)
                : (SMBiosReader.ParseNumber(words[3]), SMBiosReader.ParseNumber(words[4]), SMBiosReader.ParseNumber(words[5]));
        }

        /// <inheritdoc />
        public ushort ReadActiveBootList()
        {
            return SMBiosReader.ParseNumber(this.Find("bootlist", item => true)[1]);
        }

        /// <inheritdoc />
        public bool ReadAdminPasswordState()
        {
            return SMBiosReader.ParseNumber(this.Find("adminpassword", item => true)[1]) != 0;
        }

        /// <inheritdoc />
        public IEnumerable<(string Name, PldmAttributeType Type, string Value)> ReadPldmAttributes()
        {
            return this.items
                .Where(words => words[0] == "pldm")
                .Select(words => (words[1], Enum.Parse<PldmAttributeType>(words[2], true), string.Join(" ", words.Skip(3))));
        }

        /// <summary>
        /// Closes the device.
        /// </summary>
        public void Dispose()
        {
            this.items = null;
        }

        private string[] Find(string kind, Func<string[], bool> match)
        {
            return this.items.FirstOrDefault(words => words[0] == kind && match(words))
                ?? throw new TorritixCommandException(ValueNotFound);
        }
    }
}
