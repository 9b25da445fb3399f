/*
 * Shows a block as the icon of a fast-inventory slot, built the same way as BlockButton's icon. It
 * first destroys every child under Cube so that a previous prefab icon does not remain. A click
 * reports only the slot index to UIControl, not the block.
 */
using UnityEngine;

public class BlockFastInventoryButton : MonoBehaviour {

    public Block block { get; private set; }
    public GameObject Cube;
    public Vector3 Escala = new Vector3(100f, 100f, 30f);

    public void SetBlock(Block block)
    {
        this.block = block;

        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every old child is visited.
        for (int i = 0; i < Cube.transform.childCount; i++)
        {
            Destroy(Cube.transform.GetChild(i).gameObject);
        }
        if (block is PrefabBlock)
        {
            Cube.GetComponent<MeshFilter>().mesh = null;
            GameObject prefab = (GameObject)Instantiate(PrefabList.Load("ObjetosMano/Mano" + (block as PrefabBlock).GetPrefabName()), Cube.transform.position, Cube.transform.rotation);
            prefab.transform.SetParent(Cube.gameObject.transform, true);
            prefab.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            Cube.GetComponent<MeshFilter>().mesh = block.Build().ToMesh(null);
        }
        Cube.transform.localScale = Escala;
    }

    public void OnClick(int selected)
    {
        UIControl.Instance.ChangeFastInventorySelected(selected);
    }
}
