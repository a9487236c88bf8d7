// Plain stand-in for RestSharp's HttpUtility (no served RestSharp has this namespace): hands on to .NET.
using System.Net;

namespace RestSharp.Contrib {
    public static class HttpUtility {
        public static string HtmlDecode(string s) { return WebUtility.HtmlDecode(s); }
    }
}
