// Stand-in for the web API client (LUFAPI): its logging, to standard output.
using System;

namespace LUFAPI.utils
{
	public static class Log
	{
		public static void Write(string message)
		{
			Console.WriteLine("LUFAPI: " + message);
		}
	}
}
