/*
 * Passes TypeManager an empty package-name array and an empty resolver array; Lookup turns a Java
 * type name into a .NET type name, then loads that type.
 */
namespace Java.Interop {
	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
				new string [] {
				},
				new global::System.Converter<string, global::System.Type?>[] {
				}
			);
		}

		[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage ("Trimming", "IL2057")]
		static global::System.Type? Lookup (string[] mappings, string javaType)
		{
			string? mapping = TypeManager.LookupTypeMapping (mappings, javaType);
			// A Java type with no mapping returns null without trying to load anything.
			if (mapping == null) {
				return null;
			}
			return global::System.Type.GetType (mapping);
		}
	}
}
