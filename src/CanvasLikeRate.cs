/*
 * Handles the buttons of a like-and-rate prompt that survives scene loads. Each choice reports an
 * analytics event, may record the answer in PlayerPrefs, and then destroys the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasLikeRate: MonoBehaviour
{
	public Slider slider;
	
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	public void LikeLater()
	{
		Analitycs.EnviarPantalla("LikeLater");
		Close();
	}

	public void LikeSend()
	{
		// A zero slider value sends nothing and leaves the prompt open; a value of 4 sends
		// LikeStar4 and stores 4 under StarLike.
		if (slider.value > 0)
		{
			string gameEvent = "LikeStar" + (int)slider.value;
			Analitycs.EnviarPantalla(gameEvent);
			PlayerPrefs.SetInt("StarLike",(int)slider.value);
			Close();
		}
	}

	public void RateNever()
	{
		PlayerPrefs.SetInt("RateShowed",1);
		Analitycs.EnviarPantalla("RateNever");
		Close();
	}

	public void RateLater()
	{
		Analitycs.EnviarPantalla("RateLate");
		Close();
	}

	public void RateSend()
	{
		GameSetup.RateGame();
		PlayerPrefs.SetInt("RateShowed",1);
		Analitycs.EnviarPantalla("GoToRate");
		Close();
	}

	void Close()
	{
		Destroy(gameObject);
	}
}
