/*
 * A WebClient whose HTTP requests accept gzip or deflate responses and decompress them
 * automatically, so callers get decoded bytes.
 */
using System;
using System.Net;

namespace LanveBex.Library.Droid
{
    public class GzipWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            // Requests that are not HTTP, such as file URIs, are returned unchanged.
            if (request is HttpWebRequest)
                ((HttpWebRequest)request).AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return request;
        }
    }
}
