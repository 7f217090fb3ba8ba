namespace Facebook.Unity
{
  using System;
  using System.Collections.Generic;

	/// <summary>
	/// Represents an access token in the Facebook SDK.
	/// </summary>
	public class AccessToken
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Facebook.Unity.AccessToken"/> class.
		/// </summary>
		/// <param name="tokenString">Token string.</param>
		/// <param name="userId">User identifier.</param>
		/// <param name="expirationTime">When the token expires.</param>
		/// <param name="permissions">List of granted permissions.</param>
		public AccessToken(
			string tokenString,
			string userId,
			DateTime expirationTime,
			ICollection<string> permissions)
		{
			// IsNullOrEmpty means an empty string also throws ArgumentNullException, not
			// ArgumentException.
			if (string.IsNullOrEmpty(tokenString))
			{
				throw new ArgumentNullException("tokenString");
			}
			
			if (string.IsNullOrEmpty(userId))
			{
				throw new ArgumentNullException("userId");
			}
			
			// DateTime.MinValue equals default(DateTime), so an expiration left unset is rejected.
			if (expirationTime == DateTime.MinValue)
			{
				throw new ArgumentException("Expiration time is unassigned");
			}
			
			// An empty permission collection is accepted, and only null throws.
			if (permissions == null)
			{
				throw new ArgumentNullException("permissions");
			}
			
			// The collection is kept by reference, so later changes to it show up in Permissions.
			this.TokenString = tokenString;
			this.ExpirationTime = expirationTime;
			this.Permissions = permissions;
			this.UserId = userId;
		}
		
		/// <summary>
		/// Gets the current access token.
		/// </summary>
		/// <value>The current access token.</value>
		public static AccessToken CurrentAccessToken
		{
			get;
			// With internal setters, only code in this assembly can replace the current token or
			// change its fields.
			internal set;
		}
		
		/// <summary>
		/// Gets the token string containing some encoded information.
		/// </summary>
		/// <value>The token string.</value>
		public string TokenString
		{
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets the expiration time.
		/// </summary>
		/// <value>The expiration time.</value>
		public DateTime ExpirationTime
		{
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets the permissions.
		/// </summary>
		/// <value>The permissions.</value>
		public ICollection<string> Permissions
		{
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets the user identifier.
		/// </summary>
		/// <value>The user identifier.</value>
		public string UserId
		{
			get;
			internal set;
		}
	}
}
