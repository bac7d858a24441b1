namespace Microsoft.CodeAnalysis
{
	/// <summary>
	/// Empty marker attribute; its members carry no data.
	/// </summary>
	internal sealed class EmbeddedAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the EmbeddedAttribute class.
		/// </summary>
		public EmbeddedAttribute()
		{
		}
	}
}
