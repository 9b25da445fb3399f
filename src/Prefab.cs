/*
 * Component on the scene object of a prefab block. BlockData creates the object and calls OnStart
 * with the block, facing and size; the map calls OnBuild when the chunk around it is built and
 * OnPrefabDestroy when the block is removed; the builder calls OnTouch when the player touches it
 * and hasActionOnTouch says it reacts. A piece that only extends another prefab into a further
 * cell is a complement: isComplement is set and complementPos holds the main piece's cell.
 */
using UnityEngine;

public class Prefab : MonoBehaviour {
	public bool isComplement;
	public Vector3i complementPos;

	/// <summary>
	/// Facing given to OnStart.
	/// </summary>
	protected BlockDirection direction;

	public virtual void OnStart(PrefabBlock prefabBlock, BlockDirection direction, Vector3i dimensions, bool newBlock) {
		this.direction = direction;
		// BlockData lo crea en su celda; se queda ahi, sin giro propio
		transform.position = GetTransformPosition();
	}

	/// <summary>
	/// The chunk around it was built: the object shows.
	/// </summary>
	public virtual void OnBuild(Vector3i worldPos, BlockDirection direction) {
		gameObject.SetActive(true);
	}

	public virtual void OnPrefabDestroy(bool save) {
		Destroy(gameObject);
	}

	public virtual bool hasActionOnTouch() {
		return false;
	}

	public virtual void OnTouch() {
		// Sin accion por defecto
	}

	/// <summary>
	/// The block cell the object stands in, from its transform position.
	/// </summary>
	protected Vector3i GetTransformPosition() {
		return new Vector3i(transform.position);
	}
}
