using Newtonsoft.Json;

namespace MideRel.Facebook.DataTypes.Json {
	/// <summary>
	/// %Facebook graph API collection type.
	/// </summary>
	public class FacebookFriendCollection {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookFriendCollection"/> class.
		/// </summary>
		public FacebookFriendCollection() {
		}

		/// <summary>
		/// Gets or sets the items in the collection.
		/// </summary>
		/// <value>The items in the collection.</value>
		[JsonProperty(PropertyName = "data")]
		public FacebookFriend[] Friends { get; set; }

		/// <summary>
		/// Determines whether this instance contains a <see
		/// cref="FacebookFriend"/> with the specified id.
		/// </summary>
		/// <returns><c>true</c> if this instance contains a friend with the
		/// specified id; otherwise, <c>false</c>.</returns>
		/// <param name="id">Identifier.</param>
		public bool ContainsFriendWithId(string id) {
			var friend = GetFriendById(id);
			return (friend != null);
		}

		/// <summary>
		/// Gets the <see cref="FacebookFriend"/> with the specified id.
		/// </summary>
		/// <returns>The <see cref="FacebookFriend"/>.</returns>
		/// <param name="id">Identifier.</param>
		public FacebookFriend GetFriendById(string id) {
			FacebookFriend friend = null;
			foreach (var friendEntry in this.Friends) {
				if (friendEntry.ScopedId.Equals(id)) {
					friend = friendEntry;
					break;
				}
			}
			return friend;
		}
	}
}
