/*
 * Asset listing illegal-parking objects that unlock at the unlockedAt threshold, default 20.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Parking Game/Unlocked illegal parking")]
public class UnlockedIllegalParking : ScriptableObject {

	public IllegalParkingSpot[] unlockedIllegalParkingObjects;

	public int unlockedAt = 20;
}
