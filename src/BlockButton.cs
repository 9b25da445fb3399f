/*
 * Shows a block as a button icon and passes clicks to the UI controller. SetBlock stores the
 * block, then either puts an instantiated hand prefab under Cube with no mesh or gives Cube the
 * block's built mesh. In both cases it rescales Cube to Escala, and OnClick sends the stored block
 * to UIControl.
 */
using UnityEngine;

public class BlockButton : MonoBehaviour {

    private Block block;
    public GameObject Cube;
    public Vector3 Escala = new Vector3(100f, 100f, 30f);

    public void SetBlock(Block block)
    {
        this.block = block;
        if (block is PrefabBlock)
        {
            Cube.GetComponent<MeshFilter>().mesh = null;
            try
            {
                // If loading or instantiating the prefab throws, the prefab name is logged and
                // Cube keeps no mesh, but it is still rescaled.
                GameObject prefab = (GameObject)Instantiate(PrefabList.Load("ObjetosMano/Mano" + (block as PrefabBlock).GetPrefabName()), Cube.transform.position, Cube.transform.rotation);
                prefab.transform.SetParent(Cube.gameObject.transform, true);
                prefab.transform.localScale = new Vector3(1, 1, 1);
            }catch(System.Exception)
            {
                Debug.LogError((block as PrefabBlock).GetPrefabName());
            }
        }else
        {
            Cube.GetComponent<MeshFilter>().mesh = block.Build().ToMesh(null);
        }
        Cube.transform.localScale = Escala;
    }

    public Block GetBlock()
    {
        return block;
    }

    public void OnClick()
    {
        UIControl.Instance.OnClickBlock(block);
    }
}
