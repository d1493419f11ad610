/*
 * WebClient whose requests bypass the system's configured proxy and connect directly.
 */
namespace EvnoNix
{
    using System.Net;

    public class CustomWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(System.Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // A WebProxy with no address sends the request straight to the host.
            request.Proxy = new WebProxy();
            return request;
        }
    }
}
