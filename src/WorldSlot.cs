/*
 * Drives one save-slot button. SetWorld shows the world's picture and delete button, or a faded
 * empty label when the world is new. Load gives a new world a 10x10 size before the fade and load.
 * Delete asks for confirmation first.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldSlot : MonoBehaviour {

	private World world;
	public Text label;
	public Image image;
	public GameObject deleteButton;
	
	public void SetWorld(World world){
		this.world = world;
		
		if (!world.isNew) {
			label.enabled = false;
			image.sprite = world.image;
			deleteButton.SetActive (true);
			image.color=Color.white;
		} else {

			Color color = image.color;
			// An alpha of 0.2 marks an empty slot; a filled slot sets the color back to opaque
			// white.
			color.a=(0.2f);
			image.color=(color);
			
			label.enabled = true;
			image.sprite = null;
			deleteButton.SetActive (false);
		}
	}
	
	public void Load(){//crear uno nuevo con los valores predefinidos 
		if (world.isNew) {
			world.sizeX=10;
			world.sizeZ=10;
		}
		MainMenuNew.Instance.GetComponent<Animator>().SetTrigger("Loading");

		FadeEffect.Instance.FadeOut(1f, false, delegate {
			MainMenuNew.Instance.LoadWorld(world);
		});
	}
	
	public void Delete() {
		MainMenuNew.Instance.ShowDialogDelete(delegate {
			MainMenuNew.Instance.DeleteWorld(world);
			// After the save is deleted, the same World is reset to new and the slot is drawn
			// again as empty.
			world.Delete();
			SetWorld(world);
		});
	}
}
