/*
 * Defines compiler-recognised attributes locally: one records a module's ref safety rules version,
 * the other marks read-only types.
 */
namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed class RefSafetyRulesAttribute : System.Attribute
	{
		public readonly int Version;

		public RefSafetyRulesAttribute(int version) { this.Version = version; }
	}

	internal sealed class IsReadOnlyAttribute : Attribute { }
}
