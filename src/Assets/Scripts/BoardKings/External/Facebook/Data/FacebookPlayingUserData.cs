using MideRel.Facebook.DataTypes.Json;
using BoardKings.Player;
using Newtonsoft.Json;

namespace BoardKings.External.Facebook.Data
{
    /// <summary>
    /// Facebook playing user data.
    /// </summary>
    public class FacebookPlayingUserData
    {
        /// <summary>
        /// The user's unique ID.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ScopedId { get; set; }

        /// <summary>
        /// The user's full name.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// The user's date of birt, in MM/DD/YYYY format.
        /// </summary>
        [JsonProperty("birthday")]
        public string Birthday;

        /// <summary>
        /// The player's email.
        /// </summary>
        [JsonProperty("email")]
        public string Email;

        /// <summary>
        /// The player's first name.
        /// </summary>
        [JsonProperty("first_name")]
        public string FirstName;

        /// <summary>
        /// The player's gender.
        /// </summary>
        [JsonProperty("gender")]
        public string Gender;

        /// <summary>
        /// The player's last name.
        /// </summary>
        [JsonProperty("last_name")]
        public string LastName;

        /// <summary>
        /// The player's picture.
        /// </summary>
        [JsonProperty(PropertyName = "picture")]
        public FacebookPicture PictureData { get; set; }

        /// <summary>
        /// The player's location.
        /// </summary>
        [JsonProperty(PropertyName = "location")]
        public FacebookLocation Location;

        /// <summary>
        /// The player's age range.
        /// </summary>
        [JsonProperty(PropertyName = "age_range")]
        public FacebookAgeRange AgeRangeData;

        /// <summary>
        /// The unique ID from another source where the user has also logged in.
        /// </summary>
        [JsonProperty("third_party_id")]
        public string ThirdPartyId;

        /// <summary>
        /// A token identifying the user across the apps of the same business.
        /// </summary>
        [JsonProperty(PropertyName = "token_for_business")]
        public string BusinessToken;

        public override string ToString()
        {
            var format = "ID: {0} Name: {1} Birthday: {2} Email: {3} FirstName: {4} LastName: {5} Gender: {6} ThirdPartyId: {7} Picture: {8}";
            return string.Format(format, this.ScopedId, this.Name, this.Birthday, this.Email, this.FirstName, this.LastName, this.Gender, this.ThirdPartyId, this.PictureData);
        }
    }
}
