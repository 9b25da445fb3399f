/// <summary>
/// Block categories numbered 0 to 4, with None at -1, outside that range.
/// </summary>
public enum BlockPestania {
    None = -1,
    Blocks1 = 0,
    Object = 1,
    Plants = 2,
    Block2 = 3,
    Furniture = 4,
}
