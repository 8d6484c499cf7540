/*
 * Import conversions: an internal object-to-object form and a public generic TJson-to-TValue form.
 */
using System;


namespace LitJson
{
	internal delegate Object ImporterFunc (Object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
