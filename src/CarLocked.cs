using UnityEngine;

/// <summary>
/// A garage car's lock and price; GarageController unlocks it once it is bought.
/// </summary>
public class CarLocked : MonoBehaviour {

	public bool carLocked;
	public int carPrice;
}
