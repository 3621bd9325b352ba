using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// URL paths of the shop: parent paths, and absolute addresses of application-relative ("~/") paths.
    /// </summary>
    public class UrlPath
    {
        private readonly string _ApplicationUrl;

        /// <summary>
        /// Paths under the application with the absolute address applicationUrl, e.g. "https://shop.example/".
        /// </summary>
        public UrlPath(string applicationUrl)
        {
            _ApplicationUrl = applicationUrl.EndsWith("/") ? applicationUrl : applicationUrl + "/";
        }

        /// <summary>
        /// The path without its last segment, ending with '/': "/lib/x.js" and "/lib/x/" give "/lib/".
        /// </summary>
        public static string GetParentPath(string absPath)
        {
            string path = absPath.EndsWith("/") ? absPath.Substring(0, absPath.Length - 1) : absPath;
            int i = path.LastIndexOf('/');
            return i < 0 ? "/" : path.Substring(0, i + 1);
        }

        /// <summary>
        /// The absolute address of an application-relative path ("~/a" gives the application URL + "a"); other
        /// addresses are returned as they are.
        /// </summary>
        public string GetAbsoluteUrl(string url)
        {
            if (url.StartsWith("~/"))
                return _ApplicationUrl + url.Substring(2);
            return url;
        }
    }
}
