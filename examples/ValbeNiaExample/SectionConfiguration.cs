/*
 * Adapts one section of the host's configuration to IConfiguration<T>, passing every read, write,
 * child listing and reload token straight to that section, so that a service typed by T receives
 * only its own part of the settings.
 */
using System.Collections.Generic;
using Common.Utils;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;

namespace ValbeNiaExample
{
    /// <summary>
    /// The host's IConfiguration of one class: that class's section of the host's configuration.
    /// </summary>
    public class SectionConfiguration<T> : IConfiguration<T>
    {
        private readonly IConfiguration section;

        public SectionConfiguration(IConfiguration section)
        {
            this.section = section;
        }

        /// <summary>
        /// Keys are relative to the wrapped section, and a write goes through to it rather than to
        /// a copy.
        /// </summary>
        public string this[string key] { get => section[key]; set => section[key] = value; }
        public IEnumerable<IConfigurationSection> GetChildren() => section.GetChildren();
        public IChangeToken GetReloadToken() => section.GetReloadToken();
        public IConfigurationSection GetSection(string key) => section.GetSection(key);
    }
}
