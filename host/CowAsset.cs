/*
 * The cow ("Vaca") that AnimalGenerator places. VacaController builds its path grid with one cell
 * per controller diameter, so the controller is one block wide; its position is at the feet, and
 * the centre's height tells EsPasto which block it stands on; it steps up one block. The body is a blank skinned mesh.
 */
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterCowAsset() {
		Resources.Register("Vaca", () => {
			GameObject cow = Obj("Vaca", (Transform)null, typeof(CharacterController), typeof(Animator), typeof(VacaController));
			CharacterController controller = cow.GetComponent<CharacterController>();
			controller.radius = 0.5f;
			controller.height = 1.2f;
			controller.center = new Vector3(0, 0.6f, 0);
			// Sube un bloque, como el terreno.
			controller.stepOffset = 1f;
			GameObject body = Obj("Body", cow, typeof(SkinnedMeshRenderer));
			body.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material { name = "Vaca" };
			return cow;
		});
	}
}
