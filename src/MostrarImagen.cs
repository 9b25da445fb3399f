/*
 * Draws imagen with OnGUI while the main camera is enabled; posicion.y counts up from the bottom
 * of a screen GameSetup.ResolutionY tall.
 */
using UnityEngine;

public class MostrarImagen : MonoBehaviour
{
	public Texture imagen;
	public Rect posicion;
	public int ordenDibujo;
	
	void Start ()
	{
		
	}
	
	void OnGUI()
	{
		if(Camera.main.enabled)
		{
			Rect puntoMostrar = posicion;
			puntoMostrar.y = GameSetup.ResolutionY - puntoMostrar.y - puntoMostrar.height;
			GUI.depth = ordenDibujo;
			GUI.DrawTexture(puntoMostrar,imagen);
		}
	}
}
