/*
 * Places the animals (cows) of the world.
 */
using UnityEngine;

public class AnimalGenerator : MonoBehaviour {
	/// <summary>
	/// Height of a cow's position above the centre of the block it stands on: the block's top is
	/// 0.5 above its centre.
	/// </summary>
	public static float ajusteVaca = 0.5f;
}
