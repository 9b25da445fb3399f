/*
 * Destroys its own GameObject tiempo seconds after Start.
 */
using UnityEngine;

public class DestruirEn: MonoBehaviour
{
	public float tiempo;

	// Use this for initialization
	void Start ()
	{
		Destroy(gameObject, tiempo);
	}
}
