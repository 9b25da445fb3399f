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

	// Vacas de cada mundo cargado, e intentos de hallar pasto para ellas.
	const int cantidadVacas = 3;
	const int intentos = 500;
	// Una vaca busca caminos en una grilla de 20 x 20 bloques a su alrededor: que quede dentro del mundo.
	const int margen = 10;

	bool vacasPuestas = false;

	void Update() {
		if (!vacasPuestas && WorldGenerator.worldComplete && GameSetup.gameState == GameState.Playing) {
			vacasPuestas = true;
			PonerVacas();
		}
	}

	/// <summary>
	/// Puts the cows on grass blocks chosen at random, standing on the top of the block, where the
	/// far corner of the cow's grid (margen back on x and z) is land it can walk to, so the cow
	/// always finds a target more than half its grid away.
	/// </summary>
	void PonerVacas() {
		GameObject vaca = (GameObject)Resources.Load("Vaca");
		int puestas = 0;
		for (int i = 0; i < intentos && puestas < cantidadVacas; i++) {
			int x = Random.Range((int)Map.limites.x + margen, (int)Map.limites.width - margen + 1);
			int z = Random.Range((int)Map.limites.height + margen, (int)Map.limites.y - margen + 1);
			int y = Map.Instance.GetMaxY(x, z);
			if (y == 0 || Map.Instance.GetBlock(x, y, z).block.GetName() != "Grass") {
				continue;
			}
			int yLejos = Map.Instance.GetMaxY(x - margen, z - margen);
			BlockData lejos = Map.Instance.GetBlock(x - margen, yLejos, z - margen);
			if (yLejos == 0 || lejos.IsFluid() || lejos.block.GetName() == "Leaves") {
				continue;
			}
			Instantiate(vaca, new Vector3(x, y + ajusteVaca, z), Quaternion.Euler(0, Random.Range(0f, 360f), 0));
			puestas++;
		}
	}
}
