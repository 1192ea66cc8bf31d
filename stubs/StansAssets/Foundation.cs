// Stand-in for Stan's Assets' foundation library: the result and error every service answers with, the id factory.
namespace SA.Foundation.Templates
{
	public class SA_Error
	{
		public SA_Error(int code, string message) { Code = code; Message = message; }
		public int Code { get; }
		public string Message { get; }
		public string FullMessage => Code + "::" + Message;
		public override string ToString() => FullMessage;
	}

	/// <summary>A service's answer: succeeded unless it carries an error.</summary>
	public class SA_Result
	{
		public SA_Result() { }
		public SA_Result(SA_Error error) { Error = error; }
		public SA_Error Error { get; protected set; }
		public bool IsSucceeded => Error == null;
	}
}

namespace SA.Foundation.Utility
{
	public static class SA_IdFactory
	{
		static int s_Last;
		/// <summary>A new id each call, counting from 1 in each program run.</summary>
		public static int NextId => ++s_Last;
	}
}
