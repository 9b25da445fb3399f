/*
 * Shows one block at a time on a mesh and saves a PNG of the AreaScreen rectangle to
 * /sdcard/Screen, named by the block index. OnGUI buttons step bloqueActual, request a single
 * capture or start a batch. OnPostRender runs after the camera renders: it writes any pending
 * capture, then in batch mode advances to the next block and flags its capture. Each block is
 * therefore drawn one frame before it is saved.
 */
using System.IO;
using UnityEngine;

public class CubosScreen : MonoBehaviour
{
	public MeshFilter mesh;
	public BlockSet blockset;
	public Rect AreaScreen;
	public Texture Marco;

	public int bloqueActual = 78;
	private bool screenshot;
	private bool procesar;

	private void Start()
	{
		screenshot = false;
		procesar = false;
		if(!Directory.Exists("/sdcard/Screen"))
		{
			Directory.CreateDirectory("/sdcard/Screen");
		}
		SeleccionarBloque();
	}

	private void OnPostRender()
	{
		if(screenshot)
		{
		Texture2D temp = new Texture2D((int)AreaScreen.width, (int)AreaScreen.height);
		temp.ReadPixels(AreaScreen, 0, 0);
		temp.Apply();
		byte[] b = temp.EncodeToPNG();
		Destroy(temp);
		File.WriteAllBytes("/sdcard/Screen/"+bloqueActual+".png", b);
		screenshot = false;
		}
		if(procesar)
		{
			// The batch ends only once the index passes GetBlockCount, so with 10 blocks the last
			// file written is 11.png.
			if(bloqueActual > blockset.GetBlockCount())
			{
				procesar = false;
			}
			else
			{
				bloqueActual++;
				SeleccionarBloque();
				screenshot = true;
			}
			
		}
	}

	private void ProcesarImagenes()
	{
		bloqueActual = -1;//el primer paso lo lleva al bloque 0
		procesar = true;
	}

	private void OnGUI()
	{
		GUI.DrawTexture(AreaScreen, Marco);
		if(GUI.Button(new Rect(150,1,50,50), "+"))
		{
			bloqueActual++;
			if(bloqueActual > blockset.GetBlockCount())
			{
				bloqueActual = blockset.GetBlockCount();
			}
			SeleccionarBloque();
		}
		if(GUI.Button(new Rect(100,1,50,50), "-"))
		{
			bloqueActual--;
			if(bloqueActual < 0)
			{
				bloqueActual = 0;
			}
			SeleccionarBloque();
		}
		if (GUI.Button(new Rect(1,1,50,50), "screen"))
		{
			screenshot = true;

		}
		if (GUI.Button(new Rect(1,100,50,50), "Procesar"))
		{
			ProcesarImagenes();
		}
	}

	private void SeleccionarBloque()
	{

		// An index with no EnumBlocks member changes nothing, so a batch still saves the previous
		// block's image under that index.
		if(System.Enum.IsDefined(typeof(EnumBlocks),bloqueActual))
		{
			Block selecionado = blockset.GetBlock((EnumBlocks)bloqueActual);

			if(selecionado != null)
			{
				mesh.transform.localScale = new Vector3(1,1,1);
				if(mesh.gameObject.transform.childCount != 0)
				{
					// Only the first child is removed, and the removal happens at the end of the
					// frame.
					Destroy(mesh.gameObject.transform.GetChild(0).gameObject, 0);
				}


				if(selecionado is PrefabBlock)
				{
					mesh.mesh = null;
					GameObject prefab = (GameObject) Instantiate(PrefabList.Load("ObjetosMano/Mano" + (selecionado as PrefabBlock).GetPrefabName()), mesh.transform.position, mesh.transform.rotation);
					Vector3 scalabase = mesh.transform.localScale*1;
					mesh.transform.localScale = scalabase;
					
					prefab.transform.parent = mesh.gameObject.transform;
					
					// Prefab blocks are shown at scale 5, while mesh blocks keep the scale of 1
					// set above.
					mesh.transform.localScale = new Vector3(5,5,5);
				}else
				{
					mesh.mesh = selecionado.Build().ToMesh(null);
				}
			}
		}
	
	}
}
