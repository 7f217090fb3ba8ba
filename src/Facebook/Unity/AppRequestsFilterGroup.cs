namespace Facebook.Unity {
	using System.Collections.Generic;

  /// <summary>
  /// Encapsulates filter groups for mobile app invitations.
  /// </summary>
  public sealed class AppRequestsFilterGroup : Dictionary<string, object>
  {
    /// <summary>
    /// Initializes a new instance of the filter group class.
    /// </summary>
    /// <param name="name">Name of group.</param>
    /// <param name="user_ids">List of Ids for users to include.</param>
    public AppRequestsFilterGroup(string name, List<string> user_ids)
    {
      // Stored under these exact keys. user_ids keeps the caller's list by reference, so later
      // edits show in the group.
      this["name"] = name;
      this["user_ids"] = user_ids;
    }
  }
}
