using System;
using Microsoft.Extensions.Configuration;

namespace Common.Utils
{
    /// <summary>
    /// Configuration of one class, typed by that class: the host hands in its implementation,
    /// which reads and writes the class's own section.
    /// </summary>
    /// <typeparam name="T">De class die de configuratie gebruikt.</typeparam>
    public interface IConfiguration<T> : IConfiguration
    {
    }

    /// <summary>
    /// Marks a property that is kept in the application settings, under a section and a key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AppSettingAttribute : Attribute
    {
        /// <summary>
        /// Naam van de configuratie-sectie.
        /// </summary>
        public string SectionName { get; set; }
        /// <summary>
        /// Naam van de key binnen de sectie.
        /// </summary>
        public string Key { get; set; }
    }
}
