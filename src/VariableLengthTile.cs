/*
 * An asset, created from the editor menu, that holds a lane's start, middle and end prefabs.
 */
using UnityEngine;

[CreateAssetMenu (menuName="Parking Game/Side lane")]
public class VariableLengthTile : ScriptableObject 
{
	public GameObject startPiece;
	public GameObject MiddlePiece;
	public GameObject endPiece;
}
