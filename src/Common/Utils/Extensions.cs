using System;
using System.Globalization;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace Common.Utils
{
    /// <summary>
    /// Extensions used by the services: number parsing, hex traces and configuration writes.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Parses the text as an integer; text that is not a number gives 0.
        /// </summary>
        /// <param name="text">De text.</param>
        /// <returns>De integer, or 0.</returns>
        public static int ToInt32(this string text)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        /// <summary>
        /// Formats count bytes from offset, each with the format, joined by the separator, e.g. 02,41,40.
        /// </summary>
        /// <param name="buffer">De bytes.</param>
        /// <param name="offset">De eerste byte.</param>
        /// <param name="count">Het aantal bytes.</param>
        /// <param name="separator">Het scheidingsteken.</param>
        /// <param name="format">Het formaat van een byte.</param>
        /// <returns>De text.</returns>
        public static string ToHexString(this byte[] buffer, int offset, int count, string separator, string format)
        {
            return string.Join(separator, buffer.Skip(offset).Take(count).Select(b => b.ToString(format)));
        }

        /// <summary>
        /// Stores the value under the key of the configuration, as invariant text.
        /// </summary>
        /// <param name="config">De configuratie.</param>
        /// <param name="value">De waarde.</param>
        /// <param name="key">De key.</param>
        public static void SetValue<T>(this IConfiguration config, T value, string key)
        {
            config[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
