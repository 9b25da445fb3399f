/*
 * Fades a black overlay mesh in or out using unscaled time, so pause does not stop it. FadeIn and
 * FadeOut set the colours and reactivate the object; Update then interpolates the material colour,
 * fires the optional callback and may hide the object again.
 */
using UnityEngine;

public class FadeEffect : MonoBehaviour
{
    private Material material;
    private bool fadingStart;
    private float fadingTime;
    private float fadingTotal;
    private Color start;
    private Color end;
    private bool deactivate;
    public static FadeEffect Instance;
    private FadeCallBack callBack;
    private bool finish;

    void Awake()
    {
        fadingStart = false;
        Instance = this;
        material = GetComponent<MeshRenderer>().material;
        gameObject.SetActive(false);
    }

    void Update()
    {
        // A frame of 0.7 seconds or longer is skipped whole, so one long hitch cannot jump the
        // fade forward.
        if (!finish && Time.unscaledDeltaTime < 0.7f)
        {
            if (fadingStart)
            {
                fadingStart = false;
                fadingTime = 0.0f;
            }
            if (fadingTime < fadingTotal)
            {
                fadingTime += Time.unscaledDeltaTime;
                // Clamped so the last step lerps at exactly 1: with a total of 1.0, 0.9 plus a 0.2
                // frame becomes 1.0.
                if (fadingTime > fadingTotal)
                {
                    fadingTime = fadingTotal;
                }
                material.SetColor("_Color", Color.Lerp(start, end, fadingTime / fadingTotal));
            }
            else if (!finish)
            {
                finish = true;

                // The callback runs before any deactivation; FadeIn always hides the overlay
                // afterwards, while FadeOut keeps the black screen unless told otherwise.
                if (callBack != null)
                {
                    callBack();
                    Debug.Log("CallBack FadeOut");
                }


                if (deactivate)
                {
 
                    EndFade();
                }
            }
        }
    }

    public void FadeIn(float time, FadeCallBack callBack = null)
    {
        start = Color.black;
        end = new Color(0, 0, 0, 0);
        fadingTotal = time;
        fadingStart = true;
        deactivate = true;
        this.callBack = callBack;
        finish = false;
        gameObject.SetActive(true);
    }

    public void FadeOut(float time, bool deactivateOnFinish, FadeCallBack callBack = null)
    {
        start = new Color(0, 0, 0, 0);
        end = Color.black;
        fadingTotal = time;
        fadingStart = true;
        deactivate = deactivateOnFinish;
        this.callBack = callBack;
        finish = false;
        gameObject.SetActive(true);
    }

    public void EndFade()
    {
        gameObject.SetActive(false);
    }
}
