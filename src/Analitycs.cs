using UnityEngine;
using System;

/*Esta clase contiene las formas de usar analitics de android
 * en el que tenemos cuenta en unity y otra cuenta en android
 * estos reportes se ven en la seccion de adquisicion
*/

public static class Analitycs {
	
	//Lo utilizar'e para medir tiempos 
	public static DateTime cargar;


	
	//De donde saco el jar
	private static AndroidJavaClass jc;
	
	//Registro cuanto tiempo cargo un mapa de el tamaño especificado
	public static void CargoMapa(){
		if (GameSetup.AndroidStudioProyect) {
			//Tiempo transcurrido en milisegundos
			long tiempo = (long)((DateTime.Now - cargar).TotalMilliseconds);

			if(jc == null)
				jc = new AndroidJavaClass( "com.game.LoadLibraries" );
		
			jc.CallStatic( "EnviarTimingUnity", "Tiempo que cargo el mundo (" + 
			              WorldGenerator.SizeX + "," + WorldGenerator.SizeZ  + ")", 
			              tiempo, "Timers","Timers");

		}
	}
	
	
	//Registro que pantalla entro
	public static void EnviarPantalla(string pantalla){
		if (GameSetup.AndroidStudioProyect) {
			if(jc == null)
				jc = new AndroidJavaClass( "com.game.LoadLibraries" );
			
			jc.CallStatic( "EnviarPantallaUnity", pantalla);	
		}
	}
	
}
