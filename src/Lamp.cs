/*
 * Lamp prefab: lights its surroundings while on. A lamp wired to a switch has hasSwitch set and
 * complementPos pointing at the switch's cell.
 */
public class Lamp : Prefab {
	public bool on;
	public bool hasSwitch;

	/// <summary>
	/// Brings the shown light and the map's light in line with on.
	/// </summary>
	public void FixLight() {
		throw new System.NotImplementedException();
	}
}
