namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes.Example
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Management;
    using System.Threading;
    using Torritix.Client.Framework.Interfaces;

    /// <summary>
    /// Does the agent's part: starts the BIOS attributes plug-in, prints what each of its jobs reads,
    /// and stops it. Each argument is read too: a number (0x... or decimal) as a token, any other
    /// word as a PLDM attribute name.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the plug-in.
        /// </summary>
        /// <param name="args">the tokens and PLDM attribute names to read.</param>
        public static void Main(string[] args)
        {
            var plugin = new BiosAttributePlugin(new ExampleAgent());
            plugin.InitializePlugin();
            Console.WriteLine($"{plugin.PluginInfo.PluginName} {plugin.PluginInfo.PluginVersion}, ready: {plugin.IsReady()}");

            foreach (var token in plugin.GetSupportedTokens())
            {
                Read($"Token 0x{token.Token:X4} {token.AttributeType}", () => Describe(plugin.GetValue(token)));
            }

            foreach (var customToken in new[] { CustomToken.ActiveBootList, CustomToken.AdminPasswordState })
            {
                Read(customToken.ToString(), () => Describe(plugin.GetValue(customToken)));
            }

            Read("PLDM attributes", () => string.Concat(plugin.GetPldmAttributeNames(CancellationToken.None).Select(name => Environment.NewLine + "  " + DescribePldm(plugin, name))));

            foreach (var arg in args)
            {
                Read(arg, () => TryParseToken(arg, out ushort token) ? Describe(plugin.GetValue(token)) : DescribePldm(plugin, arg));
            }

            plugin.StopPlugin();
            Console.WriteLine($"ready: {plugin.IsReady()}");
        }

        /// <summary>
        /// Prints what a read gives, or why it failed, and goes on.
        /// </summary>
        private static void Read(string label, Func<string> read)
        {
            try
            {
                Console.WriteLine($"{label}: {read()}");
            }
            catch (BiosGetAttributeValueException ex)
            {
                Console.WriteLine($"{label}: {ex.Message} (Code {ex.Code?.ToString() ?? "none"})");
            }
            catch (Exception ex)
            {
                // Started with no BIOS, the plug-in has no command, and its reads other than
                // GetSupportedTokens fail.
                Console.WriteLine($"{label}: {ex.GetType().Name}: {ex.Message}");
            }
        }

        private static string Describe(IBiosAttributeValue value)
        {
            return $"{value.Value} ({value.MinValue}..{value.MaxValue})";
        }

        private static string DescribePldm(BiosAttributePlugin plugin, string name)
        {
            var type = plugin.GetPldmAttributeType(name);
            var value = plugin.GetPldmAttributeValue(null, Enumerable.Empty<ManagementBaseObject>().GetEnumerator(), name);
            return $"{name} {type} = {value.CurrentValue}";
        }

        private static bool TryParseToken(string text, out ushort token)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? ushort.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out token)
                : ushort.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out token);
        }

        /// <summary>
        /// The agent that hosts the plug-in here.
        /// </summary>
        private sealed class ExampleAgent : IAgent
        {
        }
    }
}
