/*
 * Converts UserRole to and from the names basic and pro. Matching is case-sensitive, and any other
 * value gives null in one direction and UserRole.Undefined in the other.
 */
namespace Elnerex.Wildcat.RestClient.Cohuman
{
	internal static class UserRoleExtensions
	{
		#region private static fields

		private const string _basic = "basic";
		private const string _pro = "pro";

		#endregion

		#region public static methods

		public static string UserRoleToString(this UserRole role)
		{
			switch (role)
			{
				case UserRole.Basic: return _basic;
				case UserRole.Pro: return _pro;
			}
			return null;
		}

		public static UserRole UserRoleFromString(this string roleString)
		{
			switch (roleString)
			{
				case _basic: return UserRole.Basic;
				case _pro: return UserRole.Pro;
			}
			return UserRole.Undefined;
		}

		#endregion
	}
}
