/*
 * Spins this object around its local forward axis at rotateSpeed degrees per second, starting
 * after a random delay of 0 to 8 seconds so copies start at different times.
 */
using UnityEngine;
using System.Collections;

public class Spinner : MonoBehaviour {

	public float rotateSpeed = 50.0f;
	private bool isRotate;
	private Transform myTransform;

	void Start()
	{
		myTransform = transform;
		StartCoroutine("StartWindMotor");
	}

	void Update()
	{
		if (isRotate)
			myTransform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
	}

	IEnumerator StartWindMotor()
	{
		yield return new WaitForSeconds(Random.Range(0f, 8f));
		isRotate = true;
	}
}
