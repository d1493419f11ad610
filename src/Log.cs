/*
 * Static logger that writes each accepted message as one timestamped line to the console and to a
 * file. Initialize must run before any logging call, because it opens the file and sets the level
 * mask that all methods read through shared static fields. Each public wrapper checks its level
 * bit, then Write adds the level tag and the caller's class name, writes the line and flushes it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace EvnoNix
{
	/// <summary>
	/// Each level is a single bit so levels can be combined with |; All = 31 has all five bits set.
	/// </summary>
	public enum LogLevel
	{
		None = 0,
		Debug = 1,
		Info = 2,
		Warning = 4,
		Error = 8,
		Data = 16,
		All = 31
	}

	public static class Log
	{
		#region Properties
		private static string _filename;
		private static LogLevel _logLevel;
		private static StreamWriter _logWriter;
		private static FileStream _logStream;
		#endregion

		#region Public methods
		public static void Initialize(string filename, LogLevel logLevel, bool clear)
		{
			_filename = filename;
			_logLevel = logLevel;
			// Passing clear=true truncates the file through Create, otherwise new lines are
			// appended; FileShare.ReadWrite lets others open the file while it is held.
			_logStream = File.Open(filename, clear ? FileMode.Create : FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
			_logWriter = new StreamWriter(_logStream);
		}
		#endregion

		#region Private methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Write(string message, LogLevel level)
		{
			StackTrace stack = new StackTrace();
			StackFrame frame = null;
			
			// Frame 0 is Write and frame 1 is the public Debug/Info/Warn/Error/Data wrapper, so
			// frame 2 is the caller's method; neither is inlined, as an inlined method has no frame.
			// Calling Write directly, or adding a helper between wrapper and Write, tags the wrong
			// class.
			frame = stack.GetFrame(2);
			
			// This stays empty when the frame or its declaring type is missing, so the line then
			// has no class prefix.
			string classname = "";
			if (frame != null && frame.GetMethod().DeclaringType != null)
				classname = frame.GetMethod().DeclaringType.Name + ": ";
			
			switch (level)
			{
				case LogLevel.Debug:
					message = "DEBUG: " + message;
					break;
				case LogLevel.Info:
					message = "INFO: " + message;
					break;
				case LogLevel.Warning:
					message = "WARNING: " + message;
					break;
				case LogLevel.Error:
					message = "ERROR: " + message;
					break;
				// Data messages get no tag, so their lines carry only the timestamp, class and
				// message.
				default:
					break;
			}
			
			// For example, Error("x") called from class Server gives "<timestamp> - Server: ERROR:
			// x".
			string s = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " - " + classname + message;
			Console.WriteLine(s);
			_logWriter.WriteLine(s);
			_logWriter.Flush ();
		}
		
		private static bool MayWriteType(LogLevel type)
		{
			// This is true only when every bit of type is set; with level Info|Error (10), Error
			// (8) passes but Warning (4) does not, and None passes nothing.
			return((_logLevel & type) == type);
		}
		#endregion

		#region Public methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Data(string message)
		{
			if (!MayWriteType(LogLevel.Data))
				return;

			Write(message, LogLevel.Data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Error(string message)
		{
			if (!MayWriteType(LogLevel.Error))
				return;
			
			Write(message, LogLevel.Error);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Warn(string message)
		{
			if (!MayWriteType(LogLevel.Warning))
				return;
			
			Write(message, LogLevel.Warning);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Info(string message)
		{
			if (!MayWriteType (LogLevel.Info))
				return;
			
			Write(message, LogLevel.Info);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Debug(string message)
		{
			if (!MayWriteType (LogLevel.Debug))
				return;
			
			Write(message, LogLevel.Debug);
		}
		#endregion
	}
}
