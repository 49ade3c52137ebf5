/*
 * Stores four driving-input flags; each setter just records the value, so a flag stays on until it
 * is set to false.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	public bool useAccelerate = false;
	public bool useBrake = false;
	public bool useLeftSteer = false;
	public bool useRightSteer = false;

	public void Accelerate(bool use)
	{
		useAccelerate = use;
	}

	public void Brake(bool use)
	{
		useBrake = use;
	}

	public void LeftSteer(bool use)
	{
		useLeftSteer = use;
	}

	public void RightSteer(bool use)
	{
		useRightSteer = use;
	}
}
