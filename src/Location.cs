/// <summary>
/// A car's home city and an environment's city. None means no home city: the car is found everywhere.
/// </summary>
public enum Location
{
    None,
    NewYork,
    Tokyo,
    London,
    Cairo,
    Berlin,
    Havana,
    Bangkok
}

public enum CarRarity
{
    Common,
    Rare,
    Epic,
    Legendary
}
