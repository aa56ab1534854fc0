// Stand-in for the BIOS library's SMBIOS reader (Torritix.TrustedDevice.SMBiosTableLib), which is
// not here. The device is a plain text file whose path TORRITIX_BIOS_FILE gives, one item a line,
// '#' starting a comment, numbers in decimal or hex (0x...):
//   token <id> bool <0|1>                 a boolean token and its state
//   token <id> var <value> <min> <max>    a variable token
//   bootlist <n>                          the active boot list (0..2)
//   adminpassword <0|1>                   whether an admin password is set
//   pldm <name> <type> <value>            a PLDM attribute, its PldmAttributeType and its current value
namespace Torritix.TrustedDevice.SMBiosTableLib
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Torritix.TrustedDevice.SMBiosTableLib.Tokens;
    using Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand;

    /// <summary>
    /// Reads the BIOS file.
    /// </summary>
    public class SMBiosReader
    {
        /// <summary>
        /// The code of a missing device.
        /// </summary>
        private const int FileNotFound = 2;

        /// <summary>
        /// Reads a number in decimal or in hex (0x...).
        /// </summary>
        /// <param name="text">the number.</param>
        /// <returns>its value.</returns>
        public static ushort ParseNumber(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? ushort.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : ushort.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the items of the BIOS file.
        /// </summary>
        /// <returns>each item's words, its kind first.</returns>
        public IList<string[]> ReadItems()
        {
            var path = Environment.GetEnvironmentVariable("TORRITIX_BIOS_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new TorritixCommandException(FileNotFound);
            }

            return File.ReadAllLines(path)
                .Select(line => line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Where(words => words.Length > 0)
                .ToList();
        }
    }

    /// <summary>
    /// The SMBIOS token table.
    /// </summary>
    public class SMBiosTable
    {
        private readonly SMBiosReader reader;

        /// <summary>
        /// Initializes a new instance of the <see cref="SMBiosTable"/> class.
        /// </summary>
        /// <param name="reader">the reader of the BIOS.</param>
        public SMBiosTable(SMBiosReader reader)
        {
            this.reader = reader;
        }

        /// <summary>
        /// Reads the token table.
        /// </summary>
        /// <returns>each token of the BIOS.</returns>
        public IList<IBiosAttributeToken> ReadTokens()
        {
            return this.reader.ReadItems()
                .Where(words => words[0] == "token")
                .Select(words => (IBiosAttributeToken)new BiosAttributeToken(SMBiosReader.ParseNumber(words[1]), words[2] == "bool"))
                .ToList();
        }
    }
}
