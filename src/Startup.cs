using UnityEngine;
using UnityEngine.SceneManagement;

public class Startup : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(gameObject);

		Analitycs.EnviarPantalla("Inicio");

		SceneManager.LoadScene (1);

		/*
		 * Cuenta la cantidad de inicios del juego
		 * Como Miden elcomportamiento con nuestro sistema de analisis
		 * eneviamos la cantidad de intentos antes de dar una calificacion
		 * 
		 * pd: ellos no saben que intentos son, seria la cantidad de
		 * veces que se abrio el juego nada mas, porque no tenemos un 
		 * punto en el programa en el que diga intento exitoso como en un
		 * nivel cualquiera
		 */
		
		int intentos = PlayerPrefs.GetInt("CantidadInicios", 1);
		
		//Mostrar Like
		if (intentos > 2 && !PlayerPrefs.HasKey("StarLike")) {
			Instantiate(Resources.Load("Canvas Like"));

			Analitycs.EnviarPantalla("MostroLike");
		}
		//Mostrar Evaluación
		if (intentos > 3 && PlayerPrefs.HasKey("StarLike")
			&& !PlayerPrefs.HasKey("RateShowed") && PlayerPrefs.GetInt("StarLike") > 3) {
			Instantiate(Resources.Load("Canvas Rate"));

			Analitycs.EnviarPantalla("MostroRate");
		}
		
		intentos ++;
		PlayerPrefs.SetInt("CantidadInicios", intentos);
	}
}
