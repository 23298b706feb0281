/// <summary>
/// Defines four named values; None is zero, so it is the default.
/// </summary>
public enum LoseType {
    None,
    Crash,
    IllegalPark,
    DidntPark
}
