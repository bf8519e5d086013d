/*
 * Reads one Cohuman user from its JSON object; the email comes from email_address, and the role
 * text is mapped to UserRole.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public class CohumanUserData
	{
		internal CohumanUserData(JObject jObject)
		{
			Id = (int)jObject["id"];
			Name = (string)jObject["name"];
			Path = (string)jObject["path"];
			Email = (string)jObject["email_address"];
			var jsonRole = (string)jObject["role"];
			// Role text other than basic or pro, including a missing role, gives
			// UserRole.Undefined.
			Role = UserRoleExtensions.UserRoleFromString(jsonRole);
			CreatedAt = (DateTime)jObject["created_at"];
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public string Path { get; private set; }
		public string Email { get; private set; }
		
		public UserRole Role { get; private set; }
		
		public DateTime CreatedAt { get; private set; }
    }
}
