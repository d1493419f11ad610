/*
 * Tests the static Log against a temporary file, reading it back with the timestamp and caller
 * prefix stripped and comparing the remaining level and message text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvnoNix;
using Xunit;

// One class, so that these tests of the static Log never run in parallel.
public class LogTests
{
	private readonly string _file = Path.GetTempFileName();

	// The file's lines, each without its timestamp and calling class when they are as expected.
	private string[] Lines()
	{
		// FileShare.ReadWrite lets the file be read while Log may still hold it open for writing.
		using (var reader = new StreamReader(new FileStream(_file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			return reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries)
				.Select(line => Regex.Replace(line, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d - LogTests: ", "")).ToArray();
	}

	private void LogEveryLevel()
	{
		Log.Debug("d");
		Log.Info("i");
		Log.Warn("w");
		Log.Error("e");
		Log.Data("x");
	}

	[Fact]
	public void InitializeReplacesTheFileWhenClearElseAddsToItsEnd()
	{
		// Without clear, Initialize appends after the existing line.
		File.WriteAllText(_file, "old\n");
		Log.Initialize(_file, LogLevel.All, false);
		Log.Info("added");
		Assert.Equal(new[] { "old", "INFO: added" }, Lines());

		Log.Initialize(_file, LogLevel.All, true);
		Log.Info("new");
		Assert.Equal(new[] { "INFO: new" }, Lines());
	}

	[Fact]
	public void WritesTimeCallerClassAndLevelToConsoleAndFile()
	{
		TextWriter console = Console.Out;
		var written = new StringWriter();
		// The console is redirected only around the logging and restored before asserting.
		Console.SetOut(written);
		Log.Initialize(_file, LogLevel.All, true);
		LogEveryLevel();
		Console.SetOut(console);

		// Data lines carry no level prefix.
		Assert.Equal(new[] { "DEBUG: d", "INFO: i", "WARNING: w", "ERROR: e", "x" }, Lines());
		// The console must get exactly the file's text, timestamps included.
		Assert.Equal(File.ReadAllText(_file), written.ToString());
	}

	[Fact]
	public void WritesOnlyTheLevelsGiven()
	{
		Log.Initialize(_file, LogLevel.Info | LogLevel.Error, true);
		LogEveryLevel();
		Assert.Equal(new[] { "INFO: i", "ERROR: e" }, Lines());

		// None writes nothing, while clear still empties the file.
		Log.Initialize(_file, LogLevel.None, true);
		LogEveryLevel();
		Assert.Empty(Lines());
	}
}
