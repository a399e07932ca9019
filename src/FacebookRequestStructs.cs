using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace MideRel.Facebook.DataTypes.Requests {
	/// <summary>
	/// Encapsulates the request details to pass to the Facebook SDKs.
	/// </summary>
	public class FacebookAppInviteRequest {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookAppInviteRequest"/> class.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="targetIds">Target FB ids to send invites to.</param>
		public FacebookAppInviteRequest(string message, string[] targetIds, string title, string data) {
			Message = message;
			TargetIds = targetIds;
			Title = title;
			Data = data;
		}

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		public string Data { get; set; }

		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <remarks>Required for desktop.</remarks>
		/// <value>The message.</value>
		public string Message { get; set; }

		/// <summary>
		/// Gets or sets the target identifier.
		/// </summary>
		/// <value>The target id.</value>
		public string[] TargetIds { get; set; }

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title { get; set; }
	}

	/// <summary>
	/// Facebook ogaction invite request object.  This greatly resembles and is
	/// used basically the same as a Facebook AppInviteRequest, but it also
	/// sends the og action and object ids along to the Facebook SDK.
	/// </summary>
	public class FacebookOGActionInviteRequest : FacebookAppInviteRequest {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookOGActionInviteRequest"/> class.
		/// </summary>
		/// <param name="ogActionType">Graph action type.</param>
		/// <param name="objectId">Object identifier.</param>
		/// <param name="message">Message.</param>
		/// <param name="targetIds">Target ids.</param>
		/// <param name="title">Title.</param>
		/// <param name="data">Data.</param>
		public FacebookOGActionInviteRequest(OGActionType ogActionType,
											string objectId,
											string message,
											string[] targetIds,
											string title,
											string data)
							: base(message, targetIds, title, data) {
			OGActionType = ogActionType;
			ObjectId = objectId;
		}

		/// <summary>
		/// Gets or sets the type of the graph action.
		/// </summary>
		/// <value>The type of the graph action.</value>
		public OGActionType OGActionType { get; set; }

		/// <summary>
		/// Gets or sets the object id.
		/// </summary>
		/// <value>The object id.</value>
		public string ObjectId { get; set; }
	}

	/// <summary>
	/// Info required to post to Open Graph, passed to the Facebook SDK
	/// for all platforms.  The query base will be pieced together
	/// by the system and is not required as it is in Facebook's SDK
	/// to pass in.  The format is 'me/{namespace}:{apptionname}'.
	/// For an example to 'like' a recipe, one would pass in {graphnamespace}
	/// as '<appname>_recipe', the action as 'like', and no parameters (as of
	/// 8/10/2014).
	/// </summary>
	/// <see href="https://developers.facebook.com/docs/graph-api/using-graph-api" />
	public class FacebookPostOpenGraphRequest {
		/// <summary>
		/// The query base format template.
		/// </summary>
		private const string QUERY_BASE_FORMAT_TEMPLATE = "me/{0}:{1}";

		/// <summary>
		/// Initializes a new instance of <see cref="FacebookPostOpenGraphRequest"/> class.
		/// </summary>
		/// <param name="graphNamespace">The open graph namespace used for app actions.</param>
		/// <param name="action">The action name for the open graph action.</param>
		/// <param name="parameters">The parameters for the request.</param>
		public FacebookPostOpenGraphRequest(string graphNamespace,
											string action,
											IDictionary<string, string> parameters) {
			Namespace = graphNamespace;
			Action = action;
			Parameters = parameters;
		}

		/// <summary>
		/// Gets the query base from which to direct the request.
		/// </summary>
		/// <value>The query base.</value>
		public string QueryBase {
			get {
				return string.Format(FacebookPostOpenGraphRequest.QUERY_BASE_FORMAT_TEMPLATE, Namespace, Action);
			}
		}

		/// <summary>
		/// Gets the name of the app's open graph namespace.
		/// </summary>
		/// <value>The graph namespace.</value>
		public string Namespace { get; private set; }

		/// <summary>
		/// Gets the name of the open graph action.
		/// </summary>
		/// <value>The open graph action name.</value>
		public string Action { get; private set; }

		/// <summary>
		/// Gets any parameters the request needs.
		/// </summary>
		/// <value>The open graph parameters.</value>
		public IDictionary<string, string> Parameters { get; private set; }
	}

	/// <summary>
	/// Facebook post to wall request object.  All fields except for the friend
	/// id are required (as of post in Jan 2016).
	/// </summary>
	public class FacebookPostToWallRequest {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookPostToWallRequest"/> class.
		/// </summary>
		public FacebookPostToWallRequest() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookPostToWallRequest"/> class.
		/// </summary>
		/// <param name="friendId">Friend identifier.</param>
		/// <param name="link">To direct the logged in user to.</param>
		/// <param name="linkName">Name of the link entity (webpage, picture, video).</param>
		/// <param name="linkCaption">Caption for the link entity.</param>
		/// <param name="linkDescription">Description of the link entity.</param>
		/// <param name="imageUrl">URL for a preview image.</param>
		/// <param name="mediaSource">Media source.</param>
		/// <param name="actionName">Name of the action (in custom feed items).</param>
		/// <param name="actionUrl">Action URL (in custom feed items).</param>
		/// <param name="reference">Reference id.</param>
		public FacebookPostToWallRequest(string friendId,
										string link,
										string linkName,
										string linkCaption,
										string linkDescription,
										string imageUrl,
										string mediaSource = "",
										string actionName = "",
										string actionUrl = "",
										string reference = "") {
			FriendId = friendId;
			Link = link;
			LinkName = linkName;
			LinkCaption = linkCaption;
			LinkDescription = linkDescription;
			ImageUrl = imageUrl;
			MediaSource = mediaSource;
			ActionName = actionName;
			ActionUrl = actionUrl;
			Reference = reference;
		}

		/// <summary>
		/// Gets or sets the friend identifier.
		/// </summary>
		/// <value>The friend id.</value>
		public string FriendId { get; set; }

		/// <summary>
		/// Gets or sets the link to follow when the info entry is clicked in
		/// the newsfeed.
		/// </summary>
		/// <value>The link.</value>
		public string Link { get; set; }

		/// <summary>
		/// Gets the link as a Uri.
		/// </summary>
		/// <value>The link uri.</value>
		public Uri LinkUri {
			get {
				return string.IsNullOrEmpty(Link) ? null : new Uri(Link);
			}
		}

		/// <summary>
		/// Gets or sets the name of the link.
		/// </summary>
		/// <value>The name of the link.</value>
		public string LinkName { get; set; }

		/// <summary>
		/// Gets or sets the link caption.
		/// </summary>
		/// <value>The link caption.</value>
		public string LinkCaption { get; set; }

		/// <summary>
		/// Gets or sets the link description.
		/// </summary>
		/// <value>The link description.</value>
		public string LinkDescription { get; set; }

		/// <summary>
		/// Gets or sets the image URL.
		/// </summary>
		/// <value>The image URL.</value>
		public string ImageUrl { get; set; }

		/// <summary>
		/// Gets the image URI.
		/// </summary>
		/// <value>The image URI.</value>
		public Uri ImageUri {
			get {
				return string.IsNullOrEmpty(ImageUrl) ? null : new Uri(ImageUrl);
			}
		}

		/// <summary>
		/// Gets or sets the media source.
		/// </summary>
		/// <value>The media source.</value>
		public string MediaSource { get; set; }

		/// <summary>
		/// Gets or sets the name of the action (in custom feed items).
		/// </summary>
		/// <value>The name of the action.</value>
		public string ActionName { get; set; }

		/// <summary>
		/// Gets or sets the action URL (in custom feed items).
		/// </summary>
		/// <value>The action URL.</value>
		public string ActionUrl { get; set; }

		/// <summary>
		/// Gets or sets the reference ID.
		/// </summary>
		/// <value>The reference id.</value>
		public string Reference { get; set; }
	}
}
