/// <summary>
/// Block groupings; implicit values run from None as 0 to Fertil as 5.
/// </summary>
public enum BlockGroup {
    None,
    Wood,
    Leaves,
    Doors,
    FenceDoors,
    Fertil,
}
