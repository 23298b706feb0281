public enum ParkDirection
{
    Left,
    Right
}

public enum RoadType
{
    Normal,
    Special
}

/// <summary>
/// The lane beside the road after a cross: World's bike, tram and bus lane tiles.
/// </summary>
public enum SideLaneType
{
    None,
    Bike,
    Tram,
    Bus
}
