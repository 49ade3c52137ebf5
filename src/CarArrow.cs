using UnityEngine;

/// <summary>
/// Arrow that keeps to the race car set by SetTarget, every frame.
/// </summary>
public class CarArrow : MonoBehaviour {

	private Transform target;

	public void SetTarget(Transform _target)
	{
		target = _target;
	}

	void Update()
	{
		if (target)
			transform.position = target.position;
	}
}
