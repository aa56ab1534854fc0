// Stand-in for the BIOS library's token types (Torritix.TrustedDevice.SMBiosTableLib), which are
// not here: a token of the BIOS file, its value, and the active boot list.
namespace Torritix.TrustedDevice.SMBiosTableLib
{
    using Torritix.TrustedDevice.Common;

    /// <summary>
    /// A BIOS token.
    /// </summary>
    public interface IBiosAttributeToken
    {
        /// <summary>
        /// Gets the token's id.
        /// </summary>
        ushort Token { get; }

        /// <summary>
        /// Gets a value indicating whether the token is boolean.
        /// </summary>
        bool IsBoolean { get; }
    }

    /// <summary>
    /// A BIOS token's value.
    /// </summary>
    public interface IBiosAttributeData
    {
        /// <summary>
        /// Gets the value: a bool for a boolean token, a ushort otherwise.
        /// </summary>
        Variant<bool, ushort> Value { get; }

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        ushort Min { get; }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        ushort Max { get; }
    }

    /// <summary>
    /// A BIOS token's value.
    /// </summary>
    public class BiosAttributeData : IBiosAttributeData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BiosAttributeData"/> class.
        /// </summary>
        /// <param name="value">the value.</param>
        /// <param name="rawValue">the value as the BIOS holds it.</param>
        /// <param name="min">the minimum value.</param>
        /// <param name="max">the maximum value.</param>
        public BiosAttributeData(Variant<bool, ushort> value, ushort rawValue, ushort min, ushort max)
        {
            this.Value = value;
            this.RawValue = rawValue;
            this.Min = min;
            this.Max = max;
        }

        /// <inheritdoc />
        public Variant<bool, ushort> Value { get; }

        /// <summary>
        /// Gets the value as the BIOS holds it.
        /// </summary>
        public ushort RawValue { get; }

        /// <inheritdoc />
        public ushort Min { get; }

        /// <inheritdoc />
        public ushort Max { get; }
    }
}

namespace Torritix.TrustedDevice.SMBiosTableLib.Tokens
{
    /// <summary>
    /// A BIOS token.
    /// </summary>
    public class BiosAttributeToken : IBiosAttributeToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BiosAttributeToken"/> class.
        /// </summary>
        /// <param name="token">the token's id.</param>
        /// <param name="isBoolean">whether the token is boolean.</param>
        public BiosAttributeToken(ushort token, bool isBoolean)
        {
            this.Token = token;
            this.IsBoolean = isBoolean;
        }

        /// <inheritdoc />
        public ushort Token { get; }

        /// <inheritdoc />
        public bool IsBoolean { get; }
    }

    /// <summary>
    /// The active boot list.
    /// </summary>
    public enum BootList : ushort
    {
        /// <summary>
        /// Boot list 0.
        /// </summary>
        List0 = 0,

        /// <summary>
        /// Boot list 1.
        /// </summary>
        List1 = 1,

        /// <summary>
        /// Boot list 2.
        /// </summary>
        List2 = 2
    }
}
