/*
 * Downloads the URL given first with CustomWebClient, logging progress and the body to the file
 * given second; exit code 1 marks a WebException.
 */
using System;
using System.Net;
using EvnoNix;

// dotnet run --project example -- URL LOGFILE [LEVELS] [clear]
string url = args[0];
LogLevel level = args.Length > 2 ? Enum.Parse<LogLevel>(args[2]) : LogLevel.All;
Log.Initialize(args[1], level, args.Length > 3 && args[3] == "clear");

try
{
	Log.Debug("Downloading " + url);
	string body = new CustomWebClient().DownloadString(url);
	Log.Info("Downloaded " + body.Length + " characters");
	Log.Data(body);
	return 0;
}
catch (WebException e)
{
	Log.Error(e.Message);
	return 1;
}
