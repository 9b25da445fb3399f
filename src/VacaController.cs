/*
 * Drives a grazing animal that wanders over a 20 by 20 node grid built around its starting point.
 * Start builds the grid, setting walkability from map heights, and picks a start node and a random
 * distant walkable target. FixedUpdate asks PathRequestManager for a path whenever the animal is
 * not walking, and OnPathFound runs the FollowPath coroutine. FollowPath moves along the waypoints
 * through the CharacterController and switches between walking and grazing animations. At the path
 * end it picks a new start and target for the next request. Each node keeps a worldPosition in a
 * grid centred on the origin, used for the request, and a realPosition in the map.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;

public class VacaController : MonoBehaviour
{
	private float gravedad = 10.0f;
	private float limY;
	private float limHeight;
	private float limX;
	private float limWidth;
	private float velocidad = 0.5f;
	private SkinnedMeshRenderer meshRender;

	private CharacterController controller;
	private Vector3 forward = Vector3.zero;
	private Vector3 targetRotation;
	private Vector3 prevTargetRotation;
	private Animator anim;
	private bool pastando = false;
	private bool enPausa = false;
	private float maximoPastando = 10.0f;
	private float tiempoPastando = 0.0f;
	private float tiempoEntrePasturas = 10.0f;
	private float tiempoSinPastar = 0.0f;

	/// <summary>
	/// nodos is indexed [x, z] and is sized by gridSize in Start.
	/// </summary>
	private Node[,] nodos;
	private float nodeRadius;
	private Vector2i gridSize = new Vector2i (20, 20);
	private Vector3[] path;
	private int nodeIndex = 0;
	private bool isWalking = false;
	/// <summary>
	/// seeker and target hold the start and goal passed to the next path request.
	/// </summary>
	private Meta target = new Meta();
	private Vector3 seeker = Vector3.zero;

	void Start(){
		limY = Map.limites.y;
		limHeight = Map.limites.height;
		limX = Map.limites.x;
		limWidth = Map.limites.width;
		controller = this.GetComponent<CharacterController> ();
		meshRender = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		nodeRadius = controller.radius;
		nodos = new Node[gridSize.x, gridSize.y];
		anim = GetComponent<Animator> ();
		CargarGrid (controller.transform.position);
		pastando = false;
	}

	void FixedUpdate(){
		// Until a path arrives, a request is sent on every physics step, because isWalking is only
		// set in OnPathFound.
		if (GameSetup.gameState == GameState.Playing && !isWalking) {
			anim.Play ("Camina");
			PathRequestManager.RequestPath (seeker, target.worldtarget, nodos, gridSize, OnPathFound);
		}
	}
	public void OnPathFound(Vector3[] newPath, bool pathSuccessful){
		// Failed or empty paths are ignored, leaving isWalking false so the next FixedUpdate asks
		// again. Stopping FollowPath before starting it keeps a single copy running.
		if (pathSuccessful) {
			if (newPath.Length > 0) {
				isWalking = true;
				path = newPath;
				StopCoroutine ("FollowPath");
				StartCoroutine ("FollowPath");
			}
		}
	}
	/// <summary>
	/// Scans every node to map a worldPosition to its realPosition, and returns Vector3.zero when
	/// no node matches exactly.
	/// </summary>
	private Vector3 BuscarEnNodos(Vector3 n){
		for (int i = 0; i < gridSize.x; i++)
			for (int j = 0; j < gridSize.y; j++) 
				if (n == nodos [i, j].worldPosition) 
					return nodos [i, j].realPosition;
		return Vector3.zero;
	}
	IEnumerator FollowPath(){
		print ("Path:" + path.Length);
		Vector3 currentWaypoint = path [0];
		prevTargetRotation = controller.transform.rotation.eulerAngles;
		AjustarDireccion (controller.transform, currentWaypoint);
		
		for(;;){			
			float xCo = Mathf.RoundToInt(controller.transform.position.x);
			float xCu = Mathf.RoundToInt(currentWaypoint.x);
			float zCo = Mathf.RoundToInt(controller.transform.position.z);
			float zCu = Mathf.Round(currentWaypoint.z);

			// A waypoint counts as reached when the rounded x and z of the body equal those of the
			// waypoint; height is ignored.
			if ( xCo == xCu && zCo == zCu) {    //Estoy cerca de la posicion del Waypoint
				nodeIndex++;
				if(nodeIndex >= path.Length){ 
					isWalking = false;
					nodeIndex = 0;
					anim.Play ("Quieta");
					seeker = EstablecerSeeker (currentWaypoint);
					target = EstablecerTarget (seeker);
					yield break;
				}
				currentWaypoint = path [nodeIndex];
				AjustarDireccion (controller.transform, currentWaypoint);
			}
			if(!pastando){
				tiempoSinPastar = tiempoSinPastar + Time.deltaTime;
				
				
					// The animal stands still only when its next step would land exactly on the
					// player's position.
					if(controller.transform.position + forward == CharacterInputController.Instance.charTransform.position){
					enPausa = true;
						anim.Play ("Quieta");
					}
					else {
						anim.Play ("Camina");
						// forward carries a downward component of gravedad, so Move also pulls the
						// body down at 10 × 0.5 = 5 units per second.
						controller.Move(forward*velocidad*Time.deltaTime);
					
						// Grazing starts on a grass block after more than maximoPastando (10 s)
						// without grazing, and lasts until tiempoPastando passes 10 s.
						if(EsPasto(controller.transform.position) && tiempoSinPastar > maximoPastando){
							pastando = true;
							tiempoSinPastar = 0;
							anim.Play("Pasta");
						}
					}
			}
			else {
				tiempoPastando = tiempoPastando + Time.deltaTime;
				if (tiempoPastando > maximoPastando) {
					pastando = false;
					tiempoPastando =0;
					anim.Play ("Camina");
				} else {
					anim.Play("Pasta");
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}
	private void CargarGrid(Vector3 ctrlPos){
		Stopwatch tiempoGrid = new Stopwatch ();
		tiempoGrid.Start ();
		float ajustador = AnimalGenerator.ajusteVaca;
		float nodoRadio = controller.radius;
		float nodoDiametro = nodoRadio * 2;
		bool walkable;
	    int maxY;

		int posx;
		int posz;
		// With radius 0.5 (diameter 1), node (3, 4) gets worldPosition (-6.5, 0, -5.5) and
		// realPosition ctrlPos + (-7, 0, -6). The real height is then replaced by maxY plus
		// AnimalGenerator.ajusteVaca.
		Vector3 seekPos = Vector3.zero - Vector3.right * gridSize.x / 2 - Vector3.forward * gridSize.y / 2;
		Vector3 realPos = ctrlPos - Vector3.right * gridSize.x / 2 - Vector3.forward * gridSize.y / 2;
		for (int x = 0; x < gridSize.x; x++) {
			for (int z = 0; z < gridSize.y; z++) {
				Vector3 seek = seekPos + Vector3.right * (x * nodoDiametro + nodoRadio) + Vector3.forward * (z * nodoDiametro + nodoRadio);
				Vector3 real = realPos + Vector3.right * (x * nodoDiametro) + Vector3.forward * (z * nodoDiametro);
				walkable = true;
				maxY = Map.Instance.GetMaxY (Mathf.RoundToInt(real.x), Mathf.RoundToInt(real.z));
				// A node is walkable only when all of these hold: its column has a top block (maxY
				// is not 0), it lies inside the limX/limWidth and limHeight/limY bounds, its top
				// block is neither fluid nor named "Leaves", and it passes NodosVecinos.
				if (maxY == 0) {
					walkable = false;
				} else {
					posx = Mathf.RoundToInt(real.x);
					posz = Mathf.RoundToInt(real.z);
					if (posx < limX) {
						walkable = false;
					} else if (posx > limWidth) {
						walkable = false;
					}
					if (posz < limHeight) {
						walkable = false;
					} else if (posz > limY) {
						walkable = false;
					}
					if (walkable) {
						walkable = !Map.Instance.GetBlock (posx, maxY, posz).IsFluid () && Map.Instance.GetBlock (posx, maxY, posz).block.GetName () != "Leaves";
					}
					else {
						walkable = false;
					}
					if (walkable) {
						walkable = NodosVecinos (real);
					}
				}
				real.y = maxY + ajustador;
				nodos[x,z] = new Node(walkable, seek, real, x, z);
			}
		}
		seeker = EstablecerSeeker (ctrlPos);
		target = EstablecerTarget (seeker);
		tiempoGrid.Stop ();
		print ("Grid creada en:" + tiempoGrid.ElapsedMilliseconds + " ms");
	}
	/// <summary>
	/// Returns false only when all eight neighbour columns have a top block with a non-empty block
	/// above it. A neighbour with empty space above ends its row early and keeps the result true.
	/// </summary>
	private bool NodosVecinos(Vector3 realPos){
		bool walkable = true;
		int cant = 0;
	
		int i, j;
		int posx, posy, posz;
		for(i = -1; i <=1; i++) {
			for (j = -1; j <=1; j++){
				if(i!=0 || j!=0){
					posx = Mathf.RoundToInt(realPos.x + i);
					posz = Mathf.RoundToInt(realPos.z + j);
					posy = Map.Instance.GetMaxY (posx, posz);
					if(posy != 0){
						if(!Map.Instance.GetBlock(new Vector3i(posx, posy+1, posz)).IsEmpty()){
							cant++;
						}
						else {
							walkable = true;
							break;
						}
					}
				}
			}
			if (cant == 8) {
				walkable = false;
				break;
			}
		}
		return walkable;
	}
	/// <summary>
	/// Returns the worldPosition of a node whose realPosition exactly equals pos, or Vector3.zero
	/// when none does.
	/// </summary>
	private Vector3 EstablecerSeeker(Vector3 pos){
		Vector3 seekPos = Vector3.zero;
		for (int i = 0; i < gridSize.x; i++) {
			for (int j = 0; j < gridSize.y; j++) {
				if (nodos [i, j].realPosition == pos) {
					seekPos = nodos [i, j].worldPosition;	
					break;
				}
			}
		}
		return seekPos;
	}
	/// <summary>
	/// Reseeds Unity's random generator from the clock, then draws random nodes until one is
	/// walkable and farther than gridSize.x / 2 (10) from seekPos. After more than 400 draws, any
	/// walkable node is accepted.
	/// </summary>
	private Meta EstablecerTarget(Vector3 seekPos){
		Meta m = new Meta ();
		int i, j;
		int intentos = 0;
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
		while (true) {
			i = UnityEngine.Random.Range (0, gridSize.x);
			j = UnityEngine.Random.Range (0, gridSize.y);
			float ds = Vector3.Distance(seekPos,nodos[i,j].worldPosition);
			intentos++;
			//sin nodo lejano, tras recorrer la grilla vale cualquiera caminable
			if (nodos[i,j].walkable && (ds > gridSize.x/2 || intentos > gridSize.x * gridSize.y))
				break;
		}
		m.worldtarget = nodos [i, j].worldPosition;
		m.realTarget = nodos [i, j].realPosition;
		return m;
	}
	/// <summary>
	/// Finds the block under the feet by subtracting the controller's centre height. Any exception,
	/// such as a block with no block object, yields false.
	/// </summary>
	private bool EsPasto(Vector3 Pos){
		int x, y, z;
		try {
			x = Mathf.RoundToInt(Pos.x);
			y = Mathf.RoundToInt(Pos.y - controller.center.y);
			z = Mathf.RoundToInt(Pos.z);
			BlockData block = Map.Instance.GetBlock(new Vector3i(x, y, z));
		
			if(block.block.GetName() == "Grass"){
				return true;
			}
			else {
				return false;
			}
		}catch (Exception){
			return false;
		}

	}
	/// <summary>
	/// Turns only the yaw toward the waypoint and keeps pitch and roll. forward is recomputed only
	/// when the resulting rotation differs from the previous target.
	/// </summary>
	private void AjustarDireccion(Transform pos, Vector3 waypoint){
		Vector3 haciaWaypoint = Quaternion.LookRotation(waypoint - pos.position).eulerAngles;
		Vector3 actual = pos.rotation.eulerAngles;
		pos.rotation = Quaternion.Euler (actual.x, haciaWaypoint.y, actual.z);
		
		targetRotation = pos.rotation.eulerAngles;
		if(prevTargetRotation!= targetRotation){
			controller.transform.eulerAngles = Vector3.Slerp(controller.transform.eulerAngles, targetRotation, Time.deltaTime);
			forward = controller.transform.TransformDirection(Vector3.forward);
			forward.y = forward.y - gravedad;
			prevTargetRotation = targetRotation;
		}
	}
	/// <summary>
	/// Starts grazing immediately and plays its animation.
	/// </summary>
	void Pastar(){
		anim.Play ("Pasta");
		pastando = true;
	}
}
