/*
 * Console debug output for the rLib code. Every method is marked Conditional("DEBUG"), so the
 * compiler drops each call, argument evaluation included, unless the calling code is built with
 * the DEBUG symbol.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Sce.PlayStation.Core.Environment;

namespace Alvanix.rLib
{
	public class rDebug
	{
		[Conditional("DEBUG")]
		public static void Assert(bool condition)
		{
		}

		[Conditional("DEBUG")]
		public static void Assert(string format, params Object[] args)
		{
		}
		
		[Conditional("DEBUG")]
		public static void Assert(bool condition, string format, params Object[] args)
		{
		}
		
		/// <summary>
		/// Prints a fixed warning line only when condition is false.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Warning(bool condition)
		{
			if (!condition)
			{
				Console.WriteLine("!!!!!Warning!!!!");
			}
		}

		[Conditional("DEBUG")]
		public static void Warning(bool condition, string format, params Object[] args)
		{
			if (!condition)
			{
				// format is spliced into a larger composite format string, so its {0}-style
				// placeholders are still filled from args.
				Console.WriteLine("!!!!!Warning:"+format+"!!!!!",args);
			}
		}
		
		[Conditional("DEBUG")]
		public static void Print(string format, params Object[] args)
		{
			Console.WriteLine(format,args);
		}
		
		[Conditional("DEBUG")]
		public static void Print(Object obj)
		{
			Console.WriteLine(obj);
		}
		
		[Conditional("DEBUG")]
		public static void Print()
		{
			Console.WriteLine("");
		}
		
		[Conditional("DEBUG")]
		public static void PrintNoLine(string format, params Object[] args)
		{
			Console.Write(format,args);
		}
		
		[Conditional("DEBUG")]
		public static void PrintNoLine(Object obj)
		{
			Console.Write(obj);
		}

		/// <summary>
		/// Stops in an attached debugger and then never returns: the calling thread sleeps in 500
		/// ms steps forever.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Break()
		{
			Debugger.Break();
			while( true )
			{
				Thread.Sleep(500);
			}
		}

		[Conditional("DEBUG")]
		public static void Flush()
		{
			System.Console.Out.Flush();
		}

		[Conditional("DEBUG")]
		public static void Dump()
		{
			SystemMemory.Dump();
		}
	}


}
