/*
 * Runs a day-night cycle. Each frame, Tiempo advances through a day measured from 0 to 1 and
 * TiempoStars moves at a quarter of that rate; both wrap at 1. The sun and stars rotate by their
 * fractions, the object follows the player, and a folded hour Tod selects the ambient light and
 * star tint band. The static helpers read or set Tiempo through Instance, so Awake must have run
 * first.
 */
using UnityEngine;

public class TOD : MonoBehaviour
{
	public static TOD Instance;

	//0.5 = 12PM -- 0 = 12 AM
	public float Tiempo; 
	public float TiempoStars;

	//Etorno
	public float Hour;
	public float Tod; 
	public bool alwaysDay;

	//Assignments
	public GameObject sun; 
	public GameObject stars;
	public GameObject horizonClip;

	//Ambient Light colors for transitions
	public Color NightAmbientLight;
	public Color DuskAmbientLight;
	public Color MorningAmbientLight;
	public Color MiddayAmbientLight;

	public float speed = 600;

	void Awake(){
		Instance = this;
		HacerDeDia();
	}

	private void Update(){
		// speed is the number of seconds per full day: with 600, Tiempo grows by 1 every 600
		// seconds.
		float speedFactor = Time.deltaTime / speed;

		Tiempo += speedFactor;
		TiempoStars += speedFactor / 4;

		if(alwaysDay){
			Tiempo = 0.5f;
		}

		//Por si se pasa
		if(Tiempo >= 1f) {
			// Subtracting 1 keeps the overshoot, e.g. 1.002 becomes 0.002.
			Tiempo--;
		}

		if (TiempoStars >= 1f) {
			TiempoStars--;
		}

		#region Hora ETORNO
		//Calculo de la hora ETORNO
		if(Tiempo <= 0.5f){
			// Tod folds the day around noon into the range 0 to 12, e.g. Tiempo 0.75 gives 6, the
			// same as 0.25.
			Tod = (Tiempo*24f);
		}
		if(Tiempo > 0.5f){
			Tod = (1f-Tiempo)*24f;
		}
		//Calculo de la hora normal
		Hour = (Tiempo*24f);
		#endregion

		//Generacion rotacion del sol
		sun.transform.localEulerAngles = new Vector3(Tiempo*360+180,0,0);
		stars.transform.localEulerAngles = new Vector3(TiempoStars*360 + 180, 0, 0);
		//Seguir al player
		transform.position = CharacterInputController.Instance.transform.position;

		#region Luz NOCTURNA
		//Night
		if(Tod <= 2){
			RenderSettings.ambientLight = NightAmbientLight;
			// sharedMaterial changes the material asset itself, so every renderer that uses it is
			// affected.
			stars.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor",new Color(1,1,1,0.5f));
		}
		//Dusk
		if(Tod > 2 && Tod < 4){
			// The lerp factor Tod/2-1 runs from 0 to 1 across Tod 2 to 4; each band below does the
			// same over its own two hours.
			RenderSettings.ambientLight = Color.Lerp(NightAmbientLight, DuskAmbientLight, ((Tod/2)-1));
			stars.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor",new Color(1,1,1,((2-Tod/2))*0.2f+0.3f));

		}
		//Morning
		if(Tod >= 4 && Tod < 6){
			RenderSettings.ambientLight = Color.Lerp(DuskAmbientLight, MorningAmbientLight, ((Tod/2)-2));
			stars.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor",new Color(1,1,1,((3-Tod/2))*0.3f));
		}
		//Day->Noon
		if(Tod >= 6 && Tod < 8){	
			RenderSettings.ambientLight = Color.Lerp(MorningAmbientLight, MiddayAmbientLight, ((Tod/2)-3));
			stars.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor",new Color(1,1,1,0));
		}
		//Noon
		if(Tod >= 8){
			RenderSettings.ambientLight = MiddayAmbientLight;
			stars.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor",new Color(1,1,1,0));
		}

		#endregion

	}

	public static void HacerDeDia()
	{
		Instance.Tiempo = 0.30f;
	}

	public static bool EsDeDia()
	{
		bool salida = true;
		// Day means Tiempo from 0.25 to 0.75, which is the same as Tod of at least 6.
		if (Instance.Tiempo < 0.25f || Instance.Tiempo > 0.75f)
		{
			salida = false;
		}
		return salida;
	}

	public static float Horario()
	{
		return Instance.Tiempo;
	}

	public static void CambiarHorario(float horario)
	{
		Instance.Tiempo = horario;
	}

}
