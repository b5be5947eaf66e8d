/*
 * Declares an empty marker attribute and an attribute that carries nullability flags as a byte
 * array; both constructors fill the same read-only field.
 */
using System;

namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : Attribute
	{ }
}

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | 
		AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue | 
		AttributeTargets.GenericParameter,
		AllowMultiple = false, Inherited = false)]
	internal sealed partial class NullableAttribute : Attribute
    {
		public readonly byte[] NullableFlags;
		/// <summary>
		/// A single flag is wrapped into a one-element array, so readers always see an array.
		/// </summary>
		public NullableAttribute(byte s) => NullableFlags = new[] { s };
		/// <summary>
		/// The passed array reference is stored without copying or a null check.
		/// </summary>
		public NullableAttribute(byte[] s) => NullableFlags = s;
	}
}
