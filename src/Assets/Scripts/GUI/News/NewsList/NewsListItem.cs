/*
 * A pooled row of the news scroll list. Setup fills the name, picture, info and time-ago texts
 * from one news item, and Reset clears them so the row can go back to the pool and later show
 * another item.
 */
using BoardKings.GUI.Base;
using BoardKings.Player.Profile;
using DataObjects.Player.Data.News;
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.News.NewsList
{
    public class NewsListItem : BasePlayerUIView, IDynamicListItem
    {
        [SerializeField]
        private Text _infoText;

        [SerializeField]
        private Text _timeAgoText;

        /// <summary>
        /// The list and the pool move and release the row through this cached transform.
        /// </summary>
        public RectTransform RectTransform
        {
            get { return CachedRectTransform; }
        }

        public void Setup(BaseNewsItem newsItem, IProfilePictureProvider profilePictureProvider)
        {
            SetupNameAndProfilePicture(newsItem.ByWhom, profilePictureProvider);
            _infoText.text = newsItem.GetInfoText();
            _timeAgoText.text = newsItem.GetTimeAgoText();
        }

        public void Reset()
        {
            _infoText.text = null;
            _timeAgoText.text = null;
            ResetNameAndProfilePicture();
        }

        public void OnListItemClick()
        {
        }
    }
}
