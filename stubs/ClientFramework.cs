// Stand-in for the agent (Torritix.Client.Framework), the host program that loads the plug-in and
// is not here: only the types and members that the plug-in, the example and the tests use.
namespace Torritix.Client.Framework.Interfaces
{
    /// <summary>
    /// The agent hosting a plug-in.
    /// </summary>
    public interface IAgent
    {
    }
}

namespace Torritix.Client.Framework.Common
{
    using System;

    /// <summary>
    /// How the agent shows a plug-in to the other framework objects.
    /// </summary>
    public class AgentPluginInfo
    {
        /// <summary>
        /// Gets or sets the plug-in's name.
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// Gets or sets the plug-in's id.
        /// </summary>
        public Guid PluginGuid { get; set; }

        /// <summary>
        /// Gets or sets the plug-in's file version.
        /// </summary>
        public string PluginVersion { get; set; }

        /// <summary>
        /// Gets or sets the version of the plug-in's API.
        /// </summary>
        public string PluginApiVersion { get; set; }

        /// <summary>
        /// Gets or sets the plug-in's description.
        /// </summary>
        public string PluginDescription { get; set; }

        /// <summary>
        /// Gets or sets the plug-in's state.
        /// </summary>
        public string PluginState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the agent's policies apply to the plug-in.
        /// </summary>
        public bool PoliciesEnforced { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plug-in is enabled.
        /// </summary>
        public bool PluginEnabled { get; set; }
    }
}

namespace Torritix.Client.Framework.Common.Annotations
{
    using System;

    /// <summary>
    /// Marks a class as a plug-in that the agent loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PluginAttribute"/> class.
        /// </summary>
        /// <param name="id">the plug-in's id.</param>
        /// <param name="name">the plug-in's name.</param>
        public PluginAttribute(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Gets the plug-in's id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the plug-in's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the plug-in's version.
        /// </summary>
        public string Version { get; set; }
    }
}
