/*
 * Drives a preloader panel where a developer picks a server environment URL from a list and can
 * edit the assets URL before continuing. A single panel is shared through a static instance, which
 * is either found in the scene or instantiated from a Resources prefab under PreloaderCanvas. The
 * environment list, the selected URL and the assets URL are static, so they persist across calls
 * to Initialize. Each list row is a prefab copy whose object name is its URL, which is how
 * selection finds and reports it. Pressing next hides the panel and hands the chosen environment
 * and assets URL to OnNextClick subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Preloader.UI
{
    public class DevEnvModeView : MonoBehaviour
    {
        private static DevEnvModeView instance;
        private static string _devCurrentEnvUrl;
        private static string _assetsUrl;
        /// <summary>
        /// Grows across Initialize calls and user additions, and never shrinks.
        /// </summary>
        private static List<string> _devEnvironmentsList = new List<string>();

        #region Editor Values

        [SerializeField] private GameObject _prefabEnvItem;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _changeAssetsUrlButton;
        [SerializeField] private Button _addDevEnvironmentButton;
        [SerializeField] private Transform _container;
        [SerializeField] private Text _assetsUrlLabel;
        [SerializeField] private InputField _inputLabel;

        #endregion

        public event Action<DevEnvModeView, string, string> OnNextClick
        {
            add
            {
                // Each subscriber gets its own button listener that also hides the panel, so the
                // panel is hidden before the first handler runs.
                _nextButton.onClick.AddListener(() =>
                {
                    gameObject.SetActive(false);
                    value.Invoke(this, _devCurrentEnvUrl, _assetsUrl);
                });
            }
            // Removes every listener on the button, whichever handler is passed.
            remove { _nextButton.onClick.RemoveAllListeners(); }
        }

        private GameObject _item;
        /// <summary>
        /// Row objects currently shown; SetEnvs destroys and recreates all of them on each rebuild.
        /// </summary>
        private List<GameObject> _items = new List<GameObject>(); //pool

        private string SelectItemByName
        {
            set
            {
                // Null or empty names are ignored and leave the current selection in place. A name
                // that matches no row clears the selection through SelectItemByGameObject.
                if (!string.IsNullOrEmpty(value))
                {
                    _devCurrentEnvUrl = value;
                    SelectItemByGameObject = _items.Find(i => i.name.Equals(_devCurrentEnvUrl));
                }
            }
        }

        private GameObject SelectItemByGameObject
        {
            set
            {
                // Only one row is highlighted at a time: the old row goes back to white before the
                // new one turns green.
                if (_item != null)
                {
                    _item.GetComponent<Image>().color = Color.white;
                    _item = null;
                }

                if (value != null)
                {
                    _item = value;
                    _item.GetComponent<Image>().color = Color.green;
                    _devCurrentEnvUrl = value.name;
                }
                else
                {
                    // Passing null clears the selected URL as well as the highlight.
                    _devCurrentEnvUrl = null;
                }
            }
        }

        #region Unity Messages

        private void Awake()
        {
            _changeAssetsUrlButton.onClick.AddListener(() =>
            {
                // Only well-formed absolute URIs are accepted; anything else logs an error and
                // keeps the previous assets URL.
                if (Uri.IsWellFormedUriString(_inputLabel.text, UriKind.Absolute))
                {
                    var url = _inputLabel.text;
                    _assetsUrlLabel.text = url;
                    _assetsUrl = url;
                }
                else
                {
                    Debug.LogError("!Uri.IsWellFormedUriString=" + _inputLabel.text);
                }
                
            });

            _addDevEnvironmentButton.onClick.AddListener(() =>
            {
                if (Uri.IsWellFormedUriString(_inputLabel.text, UriKind.Absolute))
                {
                    // A URL already in the list is ignored, so duplicates do not change the
                    // current selection.
                    if (!_devEnvironmentsList.Contains(_inputLabel.text))
                    {
                        _devCurrentEnvUrl = _inputLabel.text;
                        _devEnvironmentsList.Add(_devCurrentEnvUrl);
                        // Calls through the static instance, which rebuilds the row list with the
                        // new URL included.
                        instance.SetEnvs(_devEnvironmentsList);
                    }
                }
                else
                {
                    Debug.LogError("!Uri.IsWellFormedUriString=" + _inputLabel.text);
                }
            });
        }

        #endregion

        public static DevEnvModeView Initialize(string[] envUrls, string assetsUrl)
        {
            _assetsUrl = assetsUrl;

            // FindObjectOfType runs only when no instance is cached. If the prefab, the canvas
            // object or its Canvas component is missing, instance stays null and nothing below
            // runs.
            if (instance == null)
            {
                instance = (DevEnvModeView) FindObjectOfType(typeof(DevEnvModeView));
                if (instance == null)
                {
                    var prefabObject = Resources.Load("Prefabs/" + typeof(DevEnvModeView).Name);
                    var canvasOb = GameObject.Find("PreloaderCanvas");
                    if (canvasOb != null)
                    {
                        var canvas = canvasOb.GetComponent<Canvas>();
                        if (prefabObject != null && canvas != null)
                        {
                            instance = ((GameObject) Instantiate(prefabObject, canvas.transform)).GetComponent<DevEnvModeView>();
                            // Kept across scene loads so that later Initialize calls reuse it.
                            DontDestroyOnLoad(instance.gameObject);
                        }
                    }
                }
            }

            if (instance != null)
            {
                // Union drops duplicates, so passing the same URLs again does not add extra rows.
                _devEnvironmentsList =
                    _devEnvironmentsList.Union(envUrls).ToList();
                // The input field starts out holding the assets URL so it can be edited in place.
                instance._inputLabel.text = _assetsUrl;
                instance._assetsUrlLabel.text = _assetsUrl;
                instance.SetEnvs(_devEnvironmentsList);
                // Reselects the previously chosen URL after the rebuild; on first use it is null
                // and nothing is selected.
                instance.SelectItemByName = _devCurrentEnvUrl;
                instance.gameObject.SetActive(true);
            }

            return instance;
        }

        private void SetEnvs(List<string> envUrls)
        {
            // Removes rows from the end and uses DestroyImmediate, so the old rows are gone before
            // new rows with the same names are created and searched by name.
            while (_items.Count > 0)
            {
                var item = _items[_items.Count - 1];
                _items.RemoveAt(_items.Count - 1);
                DestroyImmediate(item);
            }

            // A null or empty list leaves the container with no rows.
            if (envUrls != null && envUrls.Count > 0)
            {
                foreach (var url in envUrls)
                {
                    GameObject item = Instantiate(_prefabEnvItem, _container);
                    item.SetActive(true);
                    item.name = url;
                    item.GetComponentInChildren<Text>().text = url;
                    _items.Add(item);
                }
            }
        }

        /// <summary>
        /// Receives the clicked row object and selects it.
        /// </summary>
        public void OnEnvButtonClick(GameObject item)
        {
            SelectItemByGameObject = item;
        }
    }
}
