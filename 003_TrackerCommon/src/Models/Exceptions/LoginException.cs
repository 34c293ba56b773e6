using System;

namespace Tracker.Common.Models.Exceptions
{
	/// <summary>
	/// Missing or rejected credentials.
	/// </summary>
	public class LoginException : Exception
	{
		public LoginException()
		{
		}

		public LoginException(string message) : base(message)
		{
		}
	}
}
