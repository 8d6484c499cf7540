/*
 * Per-member reflection record holding the MemberInfo, a field-or-property flag and the member
 * type.
 */
using System;
using System.Reflection;


namespace LitJson
{
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}
}
