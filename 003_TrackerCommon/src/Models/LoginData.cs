using System;

namespace Tracker.Common.Models
{
	/// <summary>
	/// Credentials kept in the secure store; User and Password build the Basic header.
	/// </summary>
	public class LoginData
	{
		public string User { get; set; }
		public string Password { get; set; }
		public DateTime CreatedAt { get; set; }
	}
}
