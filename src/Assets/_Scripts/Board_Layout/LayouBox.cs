/*
 * Plain scene component that exposes its Inspector-assigned animator, renderers, label, outline
 * and logo through ILayoutBox. These are the same members TutorialBoxView offers, without camera
 * effects or signals. Its fields stay null until set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Board
{
    public class LayoutBox : MonoBehaviour, ILayoutBox
    {
        [SerializeField] private Animator _animator = null;
        [SerializeField] private MeshRenderer[] _unlitThemeRenderers = null;
        [SerializeField] private Text _layoutLabel = null;
        [SerializeField] private Outline _layoutOutline = null;
        [SerializeField] private SpriteRenderer _logo = null;

        public Animator Animator { get { return _animator; } }
        public MeshRenderer[] UnlitThemeRenderers { get { return _unlitThemeRenderers; } }
        public Text LayoutLabel { get { return _layoutLabel; } }
        public Outline LayoutOutline { get { return _layoutOutline; } }
        public SpriteRenderer Logo { get { return _logo; } }
        public GameObject GameObject { get { return gameObject; } }
    }
}
