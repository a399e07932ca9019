using System;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.TextWithEvents
{
	/// <summary>
	/// A Text whose rich text holds links (<a href="name">...</a> or <link="name">...</link>): a click on it raises
	/// OnLinkEvent with the link's name. Glyph positions are not known here, so a click means its first link.
	/// </summary>
	public class TextWithEvents : Text, IPointerClickHandler
	{
		private static readonly Regex LinkRegex = new Regex("<(?:a href|link)=[\"']?([^\"'>]+)[\"']?>", RegexOptions.IgnoreCase);

		public event Action<string> OnLinkEvent;

		public void OnPointerClick(PointerEventData eventData)
		{
			Match link = LinkRegex.Match(text ?? string.Empty);
			if (link.Success && OnLinkEvent != null)
			{
				OnLinkEvent(link.Groups[1].Value);
			}
		}
	}
}
