// Stand-in for Java.Interop's TypeManager: maps Java type names to managed type names.
using System;

namespace Java.Interop
{
	public static class TypeManager
	{
		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			foreach (var mapping in mappings)
			{
				var parts = mapping.Split(':');
				if (parts.Length == 2 && parts[0] == javaType)
					return parts[1];
			}

			return null;
		}

		public static void RegisterPackages(string[] packageNames, Converter<string, Type>[] lookups)
		{
			// No Java VM hands objects of unknown types back here: nothing to look up later.
		}
	}
}
