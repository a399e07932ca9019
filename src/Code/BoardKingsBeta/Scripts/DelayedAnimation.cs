using UnityEngine;
using UnityEngine.UI;

public class AnimationDelayOnStart : MonoBehaviour {

    [SerializeField] private Animator _animator; // The animator component
    [SerializeField] private float _startDelay = 1f; // Base time for delay before starting
    [SerializeField] private float _maxWait = 3f; // Max wait time in seconds that can be added to the start delay

	void Start () 
    {
        _animator = GetComponent<Animator>();
        float randomWait = Random.Range(0f, _maxWait);
        Invoke("StartDelayedAnimation", _startDelay + randomWait);
	}
	
    private void StartDelayedAnimation()
    {
        if (_animator == null)
        {
            Debug.LogError("animator is not set.");
            return;
        }

        _animator.SetTrigger("START");
    }
}
