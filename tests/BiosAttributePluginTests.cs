/*
 * Tests for BiosAttributePlugin, run against a small text BIOS description that is written to a
 * temp file and named through the TORRITIX_BIOS_FILE environment variable. The constructor writes
 * the file and sets the variable, and Dispose clears the variable and deletes the file, so each
 * test gets a fresh fixture. Each test builds a plugin with a stub agent, initializes it, then
 * reads tokens, custom tokens or PLDM attributes from it. Failed reads surface as
 * BiosGetAttributeValueException carrying a numeric code. One test passes pre-loaded commands to
 * show the plugin uses them instead of reading the file again.
 */
namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Runtime.Serialization;
    using System.Threading;
    using Torritix.Client.Framework.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib;
    using Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand;
    using Xunit;

    /// <summary>
    /// Runs the plug-in's jobs as the agent does, over a small BIOS file. The tests of this class
    /// set TORRITIX_BIOS_FILE, so they run one at a time.
    /// </summary>
    public sealed class BiosAttributePluginTests : IDisposable
    {
        /// <summary>
        /// The fixture holds two tokens, a boot list, an admin password state and two PLDM
        /// attributes. The trailing "# comment" does not disturb the first token, which still reads
        /// back as True with range 0 to 1.
        /// </summary>
        private const string Bios = "token 0x0011 bool 1 # comment\ntoken 0x0156 var 3 1 8\nbootlist 2\nadminpassword 1\n"
            + "pldm BootMode Enumeration Uefi\npldm AssetTag String Lab 7\n";

        /// <summary>
        /// GetTempFileName creates an empty, uniquely named file, which the constructor then
        /// overwrites with the fixture.
        /// </summary>
        private readonly string path = Path.GetTempFileName();

        public BiosAttributePluginTests()
        {
            File.WriteAllText(this.path, Bios);
            // The plugin finds the BIOS file only through this variable, so tests that clear or
            // rewrite it depend on every instance setting it again here.
            Environment.SetEnvironmentVariable("TORRITIX_BIOS_FILE", this.path);
        }

        public void Dispose()
        {
            // Cleared so the variable does not outlive the test, then the temp file made by the
            // field initializer is removed.
            Environment.SetEnvironmentVariable("TORRITIX_BIOS_FILE", null);
            File.Delete(this.path);
        }

        [Fact]
        public void StartAndStop()
        {
            var plugin = new BiosAttributePlugin(new TestAgent());
            Assert.Equal("BIOS Attributes", plugin.PluginInfo.PluginName);
            Assert.Equal(new Guid("9A8D9299-AAAB-4749-9B16-8CB91A00746D"), plugin.PluginInfo.PluginGuid);
            Assert.Equal("1.0.0.0", plugin.PluginInfo.PluginVersion);
            // A plugin is not ready until InitializePlugin has run, and StopPlugin returns it to
            // that state.
            Assert.False(plugin.IsReady());

            plugin.InitializePlugin();
            Assert.True(plugin.IsReady());
            plugin.StopPlugin();
            Assert.False(plugin.IsReady());

            // A restart builds the commands again.
            plugin.InitializePlugin();
            // Reading 0x0156 back as "3" checks that the rebuilt commands reach the same file.
            Assert.Equal("3", plugin.GetValue((ushort)0x0156).Value.ToString());
        }

        [Fact]
        public void StartWithoutBiosListsNothing()
        {
            Environment.SetEnvironmentVariable("TORRITIX_BIOS_FILE", null);
            var plugin = Start();

            // With no variable set, the plugin starts but stays not ready, and listing tokens
            // gives an empty sequence rather than throwing.
            Assert.False(plugin.IsReady());
            Assert.Empty(plugin.GetSupportedTokens());
        }

        [Fact]
        public void GetSupportedTokensReadsTheTableOnEachCall()
        {
            var plugin = Start();
            // Tokens come back in file order, and the casts to int let the tuples compare with the
            // int literals.
            Assert.Equal(
                new[] { (0x0011, AttributeTokenType.Boolean), (0x0156, AttributeTokenType.Variable) },
                plugin.GetSupportedTokens().Select(token => ((int)token.Token, token.AttributeType)));

            // Appending a third token after start and then counting 3 shows the list is not cached
            // by InitializePlugin.
            File.AppendAllText(this.path, "token 0x0200 var 5 0 9\n");
            Assert.Equal(3, plugin.GetSupportedTokens().Count());
        }

        [Fact]
        public void GetValueById()
        {
            var plugin = Start();
            AssertValue("True", 0, 1, plugin.GetValue((ushort)0x0011));
            AssertValue("3", 1, 8, plugin.GetValue((ushort)0x0156));

            // 0x0999 is not in the file, so the command's TorritixCommandException becomes the
            // inner exception and its Code is copied onto the wrapper.
            var ex = Assert.Throws<BiosGetAttributeValueException>(() => plugin.GetValue((ushort)0x0999));
            Assert.Equal(Assert.IsType<TorritixCommandException>(ex.InnerException).Code, ex.Code);
        }

        [Fact]
        public void GetValueByHandle()
        {
            var plugin = Start();
            var tokens = plugin.GetSupportedTokens().ToList();
            AssertValue("True", 0, 1, plugin.GetValue(tokens[0]));
            AssertValue("3", 1, 8, plugin.GetValue(tokens[1]));

            // A null handle gives ArgumentNullException, not the wrapper exception.
            Assert.Throws<ArgumentNullException>(() => plugin.GetValue((IAttributeTokenHandle)null));
        }

        [Fact]
        public void GetValueOfCustomTokens()
        {
            var plugin = Start();
            // "bootlist 2" reads as value 2 with range 0 to 2, and "adminpassword 1" reads as
            // value 1 with range 0 to 1.
            AssertValue("2", 0, 2, plugin.GetValue(CustomToken.ActiveBootList));
            AssertValue("1", 0, 1, plugin.GetValue(CustomToken.AdminPasswordState));

            // An undefined CustomToken value throws the wrapper exception with code 87.
            Assert.Equal(87, Assert.Throws<BiosGetAttributeValueException>(() => plugin.GetValue((CustomToken)5)).Code);
        }

        [Fact]
        public void ReadPldmAttributes()
        {
            var plugin = Start();
            Assert.Equal(new[] { "BootMode", "AssetTag" }, plugin.GetPldmAttributeNames(CancellationToken.None));
            Assert.Equal(PldmAttributeType.String, plugin.GetPldmAttributeType("AssetTag"));
            // The value is found by name alone, so a null object and an empty enumerator still
            // give "Lab 7", which keeps the space that follows the type word.
            Assert.Equal("Lab 7", plugin.GetPldmAttributeValue(null, Enumerable.Empty<ManagementBaseObject>().GetEnumerator(), "AssetTag").CurrentValue);

            // For an unknown name, the error message quotes the name.
            Assert.Contains("'Nope'", Assert.Throws<BiosGetAttributeValueException>(() => plugin.GetPldmAttributeType("Nope")).Message);
            Assert.Throws<BiosGetAttributeValueException>(() => plugin.GetPldmAttributeValue(null, null, "Nope"));
        }

        [Fact]
        public void StartGoesOnWithoutPldmWhenItsLoadFails()
        {
            // The unknown type makes PLDM loading fail, yet start still succeeds. All PLDM names
            // are then missing, not just the broken one, while token reads keep working.
            File.AppendAllText(this.path, "pldm Broken NoSuchType 1\n");
            var plugin = Start();

            Assert.Empty(plugin.GetPldmAttributeNames(CancellationToken.None));
            AssertValue("3", 1, 8, plugin.GetValue((ushort)0x0156));
        }

        [Fact]
        public void StartUsesInjectedCommands()
        {
            // These commands read the original fixture here, before the file is rewritten below.
            var rawCommand = new TorritixRawCommand();
            rawCommand.Initialize();
            var pldmAttributeTable = new PldmAttributeTable(rawCommand, null);
            pldmAttributeTable.LoadPldmTables(true, CancellationToken.None);
            var command = new TorritixCommand(new SMBiosTable(new SMBiosReader()), rawCommand, pldmAttributeTable);

            // The BIOS changes after the injected commands have read it: only they hold its old values.
            File.WriteAllText(this.path, "adminpassword 0\n");
            var plugin = new BiosAttributePlugin(new TestAgent(), command, rawCommand, pldmAttributeTable, null);
            plugin.InitializePlugin();

            // This reads 1 although the file now says 0, so the plugin used the injected commands
            // and did not read the file again.
            AssertValue("1", 0, 1, plugin.GetValue(CustomToken.AdminPasswordState));
            Assert.Equal(PldmAttributeType.Enumeration, plugin.GetPldmAttributeType("BootMode"));
        }

        [Fact]
        public void ExceptionKeepsCodeThroughSerialization()
        {
            var info = new SerializationInfo(typeof(BiosGetAttributeValueException), new FormatterConverter());
            // The default StreamingContext is enough for GetObjectData to store the code.
            new BiosGetAttributeValueException(new TorritixCommandException(31)).GetObjectData(info, default);

            // Code 31 survives the round trip through SerializationInfo.
            Assert.Equal(31, new SerializedException(info).Code);
        }

        private static BiosAttributePlugin Start()
        {
            var plugin = new BiosAttributePlugin(new TestAgent());
            plugin.InitializePlugin();
            return plugin;
        }

        /// <summary>
        /// Comparing all three as one tuple makes a failure show value, minimum and maximum
        /// together.
        /// </summary>
        private static void AssertValue(string value, ushort min, ushort max, IBiosAttributeValue actual)
        {
            Assert.Equal((value, min, max), (actual.Value.ToString(), actual.MinValue, actual.MaxValue));
        }

        /// <summary>
        /// Declares no members, so the tests rely on no agent behaviour.
        /// </summary>
        private sealed class TestAgent : IAgent
        {
        }

        /// <summary>
        /// Routes to the base serialization constructor so the test can rebuild the exception from
        /// SerializationInfo.
        /// </summary>
        private sealed class SerializedException : BiosGetAttributeValueException
        {
            public SerializedException(SerializationInfo info)
                : base(info, default)
            {
            }
        }
    }
}
