/// <summary>
/// Six cube faces numbered 0 to 5, with Preview as 6 beyond them.
/// </summary>
public enum CubeFace {
    Top    = 0,
    Front  = 1,
    Right  = 2,
    Left   = 3,
    Back   = 4,
    Bottom = 5,
    Preview= 6,
}
