/*
 * Exposes CultureInfo.InvariantCulture as a static field for code inside this assembly.
 */
using System.Globalization;

namespace RestSharp.Contrib
{
    internal class Helpers
    {
        public static readonly CultureInfo InvariantCulture = CultureInfo.InvariantCulture;
    }
}
