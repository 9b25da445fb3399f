/*
 * Light switch prefab. A switch wired to a lamp has hasLamp set and complementPos pointing at the
 * lamp's cell.
 */
public class Switch : Prefab {
	public bool hasLamp;
}
