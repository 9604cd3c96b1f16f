/*
 * Username and email come from replaceable providers, and the wrapper methods turn any exception a
 * provider throws into an empty string.
 */
using System;

namespace ValdeTra.src.support
{
	public static class CrossPlatformMethods
	{
		public static Func<string> GetSystemUsername = () => " ";
		public static Func<string> GetSystemEmail = () => "";

		public static string GetUsername() { try { return GetSystemUsername(); } catch(Exception) { return ""; } }
		public static string GetEmail() { try { return GetSystemEmail(); } catch (Exception) { return ""; } }
	}
}
