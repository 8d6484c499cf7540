namespace com.CYNORIX.GameManagerFramework.Base
{
	///
	/// Generics
	/// 
	
	public delegate E ParameterReturner<E>();
}
