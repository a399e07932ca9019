/*
 * Base row for the manage-friends scroll list, exposing the name label text, the image sprite and
 * the row's RectTransform to the list.
 */
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ManageFriends
{
     public class BaseManageFriendsListItem : MonoBehaviour, IDynamicListItem    
     {
          [SerializeField] private Text _name;
          [SerializeField] private Image _image;
        
          public string PlayerName
          {
               get { return _name.text; }
               set { _name.text = value; }
          }

          public RectTransform RectTransform
          {
               // Null if the row's transform is not a RectTransform.
               get { return transform as RectTransform; }
          }

          public Sprite Sprite
          {
               get { return _image.sprite; }
               set { _image.sprite = value; }
          }

          public void OnListItemClick()
          {
          }
     }
}
