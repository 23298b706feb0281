/*
 * Editor-created asset holding one level's settings: the chunk prefabs and illegal-parking objects
 * it uses, road and crack materials and meshes, location-specific car skins, a palette material,
 * and the lighting, parking-line and background colors.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Parking Game/Environment")]
public class Environment : ScriptableObject
{
	[Header("Name")]
	public string levelName;

	public Location locationType;

	[Header("Chunks")]
	public WorldChunk[] baseChunks;

	public WorldChunk[] crossChunks;

	public IllegalParkingSpot[] specificIllegalObjects;

	[Header("Road")]
	public Material roadMaterial;

	public Material crackMaterial;

	public Mesh[] crackMeshes;

	[Header("location specific cars")]
	public VehicleSkin[] specificCars;

	[Header("materials")]
	public Material palette;

	[Header("Colors")]
	public Color ambientColor = Color.white;

	public float ambientColorIntensity = 1f;

	public Color sunColor = Color.white;

	public float sunIntensity = 1f;

	public Color parkingLineColor = Color.white;

	public Color backgroundColor = Color.black;
}
