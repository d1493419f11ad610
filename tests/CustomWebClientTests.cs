/*
 * Checks CustomWebClient against a local HttpListener while the default proxy points at a dead
 * port. The constructor swaps the proxy, picks a free port and serves requests on a background
 * task, recording each in _request; Dispose stops the listener and restores the proxy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using EvnoNix;
using Xunit;

public class CustomWebClientTests : IDisposable
{
	private readonly IWebProxy _defaultProxy = WebRequest.DefaultWebProxy;
	private readonly HttpListener _listener = new HttpListener();
	private readonly string _url;
	private string _request;

	public CustomWebClientTests()
	{
		// Nothing listens on port 1: a request that goes through the default proxy fails.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
		// Port 0 lets the system choose an unused port, which is released again so HttpListener
		// can claim it.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		_url = "http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		_listener.Prefixes.Add(_url);
		_listener.Start();
		Task.Run(() =>
		{
			while (true)
			{
				HttpListenerContext context = _listener.GetContext();
				// The upload test expects "POST me hello": method, X-Test header and body joined
				// by spaces.
				_request = context.Request.HttpMethod + " " + context.Request.Headers["X-Test"] + " " + new StreamReader(context.Request.InputStream).ReadToEnd();
				context.Response.Close(Encoding.UTF8.GetBytes("served"), false);
			}
		});
	}

	public void Dispose()
	{
		_listener.Close();
		WebRequest.DefaultWebProxy = _defaultProxy;
	}

	[Fact]
	public void DownloadGoesPastTheDefaultProxy()
	{
		// A plain WebClient goes through the dead proxy and fails.
		Assert.Throws<WebException>(() => new WebClient().DownloadString(_url));
		Assert.Equal("served", new CustomWebClient().DownloadString(_url));
	}

	[Fact]
	public void UploadKeepsWebClientsMethodHeadersAndBody()
	{
		var client = new CustomWebClient();
		client.Headers["X-Test"] = "me";
		Assert.Equal("served", client.UploadString(_url, "hello"));
		Assert.Equal("POST me hello", _request);
	}
}
