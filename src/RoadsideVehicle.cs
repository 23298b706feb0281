/// <summary>
/// A car parked at the kerb; World keeps a pool of them, one per car skin and copy.
/// </summary>
public class RoadsideVehicle : Vehicle
{
}
