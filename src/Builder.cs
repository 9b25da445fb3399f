using UnityEngine;
using UnityEngine.SceneManagement;
using System;


public class Builder : MonoBehaviour {

	private BlockSet blockSet;

	public Camera myCam; //asigne en el inspector, si no la busca
	private TNTExplosions tntExplosions; //clase con reacciones quimicas y explociones

	public Block selectedBlock; //bloque a ubicar

	public static Builder Instance; //indica si esta instancia es la unica

	public event Action PutBlock;
	public event Action RemoveBlock;
	public event BlockSelection SelectBlock;

	public AudioClip digClip, putBlockClip;
		
	private void Awake(){
		Instance = this;
		tntExplosions = GetComponent<TNTExplosions> ();
		
		blockSet = Map.Instance.GetBlockSet ();

	}

	public void SetSelectedBlock(Block block){
		selectedBlock = block;

		//IMPORTANTE el switch en la iluminacion si la configuraciones de lampara 
		//se desactivan (lampWithoutSwitch))
		if (selectedBlock.GetBlockType () == EnumBlocks.Lamp && Map.lampWithoutSwitch == true) {
			selectedBlock = blockSet.GetBlock(EnumBlocks.Switch);			
		}

		//aviso que se selecciono un nuevo bloque
		if (SelectBlock != null)
			SelectBlock (block);

	}
		
	public void SetSelectedBlock(EnumBlocks blockIndex){
		
		Block block = blockSet.GetBlock(blockIndex);
		
		SetSelectedBlock(block);
	}
	
	public Block GetSelectedBlock(){
		return selectedBlock;
	}

	public void touchBlock(Vector3 mousePosition) {

		//primero, por defecto obteiene la posicion que indica furthest
		Vector3i? point = GetCursor (false, mousePosition);
		BlockData bd;
		if (point != null) {
			bd = Map.Instance.GetBlock ((Vector3i)point);

			bool anchored = bd.block!=null?bd.block.IsAnchored():false;
			BlockDirection anchorage = GetAnchorage(mousePosition, bd.block);//get the facing direction

			/*
			                                set the direction we are pointing at, testing if we are pointing furthest or not
			                                if we are pointing at an anchorable item for example a ladder, we should aim at the 
			                                furthest direction to the block behind this item, or we might be digging an item for
			                                nothing using furthest we will be able to "cut" the item and not to deeper.Except in the
			                                case of being an empty space.
			                                */

			if (bd.block == null || (!anchored || anchorage != bd.GetDirection())) {
				point = GetCursor (true, mousePosition);
				bd = Map.Instance.GetBlock((Vector3i)point);//we take the furthest block 
			}

				if (bd.block != null) {
					Debug.Log ("pos: " + point.ToString () + " | type: " + bd.block.GetBlockType ().ToString ());

				}



			//"casos especiales"
			if (selectedBlock != null && selectedBlock.GetBlockType () == EnumBlocks.Fuse) {
				//explota el TNT
				if (bd.block.GetBlockType () == EnumBlocks.TNT) {
					point = GetCursor (true, mousePosition);
					tntExplosions.StartExplosion ((Vector3i)point);
				}

			} else if (bd.block is PrefabBlock && bd.associatedObject.GetComponent<Prefab> ().hasActionOnTouch ()) {
				//llama al ontouch del prefab si estoy tocando un prefab
				bd.associatedObject.GetComponent<Prefab> ().OnTouch ();
				
				
			} else {
				//Y si no esta tocando nada de lo "especial",
				//general el bloque equivalente al bloque seleccionado
				putBlock (mousePosition);
				
			}
			

			
		}
			
	}
	
	public void Dig(Vector3 mousePosition) {
		//Obteniendo cursor con el raycast
		Vector3i? point = GetCursor(true, mousePosition);//con furthest = true
		if (point != null) {
			Dig ((Vector3i)point, mousePosition);
		}
	}
	
	private void Dig(Vector3i pos, Vector3 mousePosition) {//Cavando el bloque en la posición
		BlockInMap blockInMap = Map.Instance.GetBlockInMap(pos);
		BlockData bd = Map.Instance.GetBlock(pos);
		if (!bd.IsEmpty() && (bd.block.GetBlockType() != EnumBlocks.Notpass))
		{

			//(MAYOR PRIORIDAD) su detecta que estoy tocando un item adherible
			//por lo que guardo estos datos y los piso con los del item que estoy viendo
			Vector3i? point = GetCursor(false, mousePosition);//con furthest = false
			if (point != null) {
				BlockData bd2 = Map.Instance.GetBlock((Vector3i)point);
				
				if (!bd2.IsEmpty() && bd2.block.IsAnchored() 
				    && GetAnchorage(mousePosition,bd2.block) == bd2.GetDirection()) {
					
					blockInMap = Map.Instance.GetBlockInMap ((Vector3i)point);
					bd = Map.Instance.GetBlock ((Vector3i)point);
					pos = (Vector3i)point;
				}
			}


			//despues de hacer los checkeos del item anclado, se ejecuta el cavado normal
			if (!bd.IsEmpty()) {

				bd.DestroyBlock(true, pos, true);
				//destroy items around

				if (bd.IsSolid()) {
					DestroyAllAnchoredItems(true, pos);
				}

				//set the block broken going back either to void (default) or to water (if water is on the go way with the 
				//group of surrounding blocks)
			
				BlockData breakEffect = new BlockData();
				
				if (IsWaterAround(blockInMap)) {
					breakEffect = new BlockData(blockSet.GetBlock(EnumBlocks.Water));
				}
	
				Map.Instance.SetBlockAndRecompute(breakEffect, pos);
			
				SfxPlayer.Instance.PlaySfx (digClip);

				if (RemoveBlock != null)
					RemoveBlock ();
			}
			
			
		}
	}

	public void putBlock(Vector3 mousePosition) {//Coloca el bloque seleccionado en la posición descrita
		putBlock (mousePosition, false, Vector3i.zero);		
	}

	private void putBlock(Vector3 mousePosition, bool fromPosition, Vector3i worldPosition) {//Coloca el bloque seleccionado en la posición descrita
		Vector3i? point = GetCursor(false, mousePosition);
		Block addBlock = null;
		if (point != null || fromPosition) {
			if (!fromPosition) {
				worldPosition = (Vector3i)point;
			}
			
			bool put = true;//bandera de puede ir

			//mirando si no voy a estar en la misma posicion que bloques que ocupan espacio en el mundo
			//invalidando la posición (put = false)
			bool isNotOccupied = IsNotOccupied(worldPosition, transform.position);

			BlockData bd = Map.Instance.GetBlock(worldPosition);
			
			if (selectedBlock == null) {
				return;//sin bloque seleccionado no hay nada que poner
			}

			if (!isNotOccupied && !selectedBlock.IsOccupiable()) {
				put = false;//no puede ir en un lugar ocupado
			}
			
			if(!ItemConditions (mousePosition, point, selectedBlock)) {
				//revisa las condiciones de los items en GetCursor
				put = false;//no puede ir en un lugar prohibido
			}



			//revisa que el bloque a colocar sea colocable en el espacio adeacuado
			//o que el espacio en el que se quiere colocar sea "Ocupable" o sea que se pueda poner sobre un
			//bloque anterior ejemplo: la cama encima de agua (water es ocupable)
			if(bd.block!=null){ //y si existe el bloque en el espacio donde se quiere ubicar
				if(bd.block is PrefabBlock){//es un prefab?
					put=false;//sobreescribir el espacio del prefab no permitido
				}else if(bd.IsFluid() && selectedBlock is PrefabBlock){ //si esta poniendo un prefab en agua, no permitido
					put=false;
				}else if(!bd.block.IsOccupiable() || selectedBlock.IsOccupiable()){ //si el espacio destino no es ocupable
					put=false;
				}
			}

			//Terrenos en los que algunos items no se pueden colocar (la escalara no se puede colocar en agua)
			bd = Map.Instance.GetBlock(worldPosition+Vector3i.down);
			if(bd.block !=null && bd.block is PrismBlock){//si es prismablock
				if(selectedBlock is PrismBlock) {//y si selecte un prismablock, para hacer escalera
					if(bd.block.GetBlockType() == selectedBlock.GetBlockType()) { //los dos otros del mismo. ejem ambso d tierra, ambos de piedra

						worldPosition+=Vector3i.down;//el bloque ira en la posicion inferior (la del prismablock anterior reevaluado porque hay mas cerca
						PrismBlock prismaBlock = (PrismBlock)selectedBlock;
						selectedBlock = blockSet.GetBlock(prismaBlock.GetAssociatedBlock());//como selecte el prismablock, me va a poner de vuelta el bloque asociado por la
						//reevaluacion ya que hay un lugar mas lejano en el que esta prisma block y es el mismo del que estoy viendo el primero 
						//desdoblar sus tipos

						addBlock = prismaBlock; //para guardarlo al final y no perder la info del prismablock ya que lo piso
					}else{//AMBOS no son de los mismos tipos 
						put =false;//no va a poder poner la piedra en la escalera
					}
				}else{
					put =false;//no se puede poner escalera normal en prismablock (piedra normal o pasto normal)
				}
			}

			
			
			//pintando si cumple las condiciones
			if (put) {
				//direccion en la que se esta colocando
				BlockDirection direction;
				
				if(selectedBlock.IsAnchored())
					direction = GetAnchorage (mousePosition);
				else
					direction = GetDirection(- transform.forward);


				BlockData nBlock = new BlockData(selectedBlock, worldPosition, direction);

				BlockInMap blockInMap = Map.Instance.GetBlockInMap(worldPosition);

				//generar recompute
				Map.Instance.SetBlockAndRecompute(nBlock, worldPosition);
				
				SfxPlayer.Instance.PlaySfx (putBlockClip);

				//Avisar al MISION MANAGER que se creo un bloque
				if (PutBlock != null)
					PutBlock ();
				
				//checking if we need to save chunk
				ChunkSaver.CheckForSave(blockInMap.chunkPosition);
			}
			
			if (addBlock != null) {//reassignar el bloque por sacarlo del prismablock seleccionado si uso prismablock
				selectedBlock = addBlock;
			}
		}
	}


	public BlockDirection GetAnchorage(Vector3 mousePosition) {//Obtiene la dirección donde se ancla el bloque seleccionado actual
		return GetAnchorage (mousePosition, this.selectedBlock);
	}

	public BlockDirection GetAnchorage(Vector3 mousePosition, Block block) {//Obtiene la dirección donde se ancla el bloque seleccionado dado
				//calcular posiciones
		Vector3i? p2 = GetCursor(false, mousePosition);//la que apunte por el otro lado del cursor 
		Vector3i? p1 = GetCursor(true, mousePosition);//el que busca la posición furthest
		BlockInMap bm1 = Map.Instance.GetBlockInMap((Vector3i)p2); //tomar datos de bm1
		BlockInMap bm2 = Map.Instance.GetBlockInMap((Vector3i)p1); //tomar datos de bm2
		int xp1 = bm1.chunkPosition.x * Chunk.SIZE + bm1.localPosition.x;
		int yp1 = bm1.chunkPosition.y * Chunk.SIZE + bm1.localPosition.y;
		int zp1 = bm1.chunkPosition.z * Chunk.SIZE + bm1.localPosition.z;
		int xp2 = bm2.chunkPosition.x * Chunk.SIZE + bm2.localPosition.x;
		int yp2 = bm2.chunkPosition.y * Chunk.SIZE + bm2.localPosition.y;
		int zp2 = bm2.chunkPosition.z * Chunk.SIZE + bm2.localPosition.z;

		bool pointLeft = false;

		if (block != null) {
			if (block.GetBlockType () == EnumBlocks.Ladder ||
			   	block.GetBlockType () == EnumBlocks.Light ||
			   	block.GetBlockType () == EnumBlocks.Switch ||
			   	block.GetBlockType () == EnumBlocks.Lamp ||
			   	block is CrossBlock) {
				pointLeft = true;
			}
		}

		if (pointLeft) {
			if (xp1 != xp2) {
				if (xp1 < xp2)
					return BlockDirection.X_PLUS;
				else
					return BlockDirection.X_MINUS;			
			} else if (zp1 != zp2) {
				if (zp1 < zp2)
					return BlockDirection.Z_PLUS;
				else
					return BlockDirection.Z_MINUS;
			} else if(yp1 < yp2) {
				return BlockDirection.Y_PLUS;
			} else {
				return BlockDirection.Y_MINUS;
			}
		} else {
			if (xp1 != xp2) {
				if (xp1 < xp2)
					return BlockDirection.X_MINUS;
				else
					return BlockDirection.X_PLUS;			
			} else if (zp1 != zp2) {
				if (zp1 < zp2)
					return BlockDirection.Z_MINUS;
				else
					return BlockDirection.Z_PLUS;
			} else if(yp1 < yp2) {
				return BlockDirection.Y_MINUS;
			} else {
				return BlockDirection.Y_PLUS;
			}
		}
	}



	//Funcion especial de borrado de anclados
	public void DestroyAllAnchoredItems(bool save, Vector3i coreBlockPos) {//destroys all the items that are anchored in a block to give the block matching with card game rules
		DestroyAnchoredItem(save, coreBlockPos, Vector3i.left, BlockDirection.X_PLUS);
		DestroyAnchoredItem(save, coreBlockPos, Vector3i.right, BlockDirection.X_MINUS);
		DestroyAnchoredItem(save, coreBlockPos, Vector3i.back, BlockDirection.Z_PLUS);
		DestroyAnchoredItem(save, coreBlockPos, Vector3i.forward, BlockDirection.Z_MINUS);
		DestroyAnchoredItem(save, coreBlockPos, Vector3i.up, BlockDirection.Y_MINUS);
		DestroyAnchoredItem(save, coreBlockPos, Vector3i.down, BlockDirection.Y_PLUS);
	}
	
	
	private void DestroyAnchoredItem(bool save, Vector3i blockPos, Vector3i anchoredItemPosDif, BlockDirection anchorDirection) {
		//tomar bloque anclado item
		BlockData bd = Map.Instance.GetNextBlock (blockPos, anchoredItemPosDif);

		//razon del por que la posición blockPos ya que es la posición del bloque que se esta destruyendo, y se envia
		//solo para saber la matriz de actualización.
		if (!bd.IsEmpty()){
			Block block = bd.block;
			//Si el bloque es anclable
			if (block.IsAnchored () && bd.GetDirection() == anchorDirection){
				//Anclado y destruimos
				bd.DestroyBlock(save, blockPos + anchoredItemPosDif, true);
				//ponemos el bloque anclado en cero
				//tip = anclado, no hay actualización de chunks, es algo posicional
				Map.Instance.SetBlock(new BlockData(), blockPos+anchoredItemPosDif);
			}


			//REDUNDANTE!
			//si es una puerta y la destruyo en superior,
			//debo ademas destruir el bloque anclado en -y
			if (bd.block.GetBlockType ().ToString () .Length>3
				&& bd.block.GetBlockType ().ToString ().Substring (0, 4) == "Door" 
				|| (bd.block.GetBlockType() == EnumBlocks.FenceDoor)) {

				if (anchoredItemPosDif == Vector3i.up) {

					//posicion desde arriba destruyendo abajo
					bd.DestroyBlock(save, blockPos + anchoredItemPosDif, true);
					Map.Instance.SetBlock(new BlockData(), blockPos+anchoredItemPosDif);
				}
			}
		}
	}

	private Vector3i? GetCursor(bool furthest) {

		return GetCursor (furthest, Input.mousePosition);
	}
	private Vector3i? GetCursor(bool furthest, Vector3 mousePosition) {
		//iniciar por el centro de la pantalla donde estara siempre el cursor '+'
		Ray camRay = myCam.ScreenPointToRay(mousePosition);
		
		
		//Algun colisionador lo va a tocar
		RaycastHit hit;
		if (Physics.Raycast(camRay, out hit, 10.0f)) {
			Vector3 point = hit.point;
			//si el lasert toca un cubo a un punto exacto, 
			
			point += camRay.direction * 0.01f;
			
			//calcular las coordenadas relaitvas
			int x = Mathf.RoundToInt(point.x);
			int y = Mathf.RoundToInt(point.y);
			int z = Mathf.RoundToInt(point.z);
			
			Vector3i p = new Vector3i(x, y, z);
			if (!furthest) {
				p += new Vector3i(hit.normal.normalized);
			}

			return p;
		}
		
		return null;
	}



	public static BlockDirection GetDirection(Vector3 dir) {
		if (Mathf.Abs(dir.z) >= Mathf.Abs(dir.x)) {
			if (dir.z >= 0)
				return BlockDirection.Z_PLUS;
			else
				return BlockDirection.Z_MINUS;
		} else {
			if (dir.x >= 0)
				return BlockDirection.X_PLUS;
			else
				return BlockDirection.X_MINUS;
		}
	}


	//pide todas las condiciones de los items
	private bool ItemConditions (Vector3 mousePosition, Vector3i? point, Block selectedBlock){
		////Condiciones particulares por cada bloque
		
		//Direction of the anchorable blocks
		BlockDirection direction;
		if(selectedBlock.IsAnchored()) {
			direction = GetAnchorage (mousePosition);
		}else { //Direction of the non anchorable blocks
			//For example doors
			direction = GetDirection(- transform.forward);
		}
		
		
		
		//------------------------------
		//todas las condiciones de los items consideradas
		
		if (selectedBlock is CrossBlock && GetAnchorage(mousePosition) != BlockDirection.Y_MINUS) {
			return false;
		}
		if (selectedBlock is PrismBlock && GetAnchorage(mousePosition) == BlockDirection.Y_MINUS) {
			return false;
		}
		if (selectedBlock.GetBlockType() == EnumBlocks.Ladder) {
			if (GetAnchorage(mousePosition) == BlockDirection.Y_MINUS || GetAnchorage(mousePosition) == BlockDirection.Y_PLUS) {
				return false;
			} 
		}
		if (selectedBlock.GetBlockType() == EnumBlocks.Light) {
			if (GetAnchorage(mousePosition) == BlockDirection.Y_PLUS) {
				return false;
			}
		}
		if (selectedBlock.GetBlockType() == EnumBlocks.Switch) {
			if (GetAnchorage(mousePosition) == BlockDirection.Y_PLUS || GetAnchorage(mousePosition) == BlockDirection.Y_MINUS) {
				return false;
			}
		}
		if (selectedBlock.GetBlockGroup() == BlockGroup.Doors) {//si el bloque a colocar es una puerta
			bool isNotOccupied = IsNotOccupied((Vector3i)point, transform.position); //esta desocupado el espacio en el que se situo la ultima puerta
			if(!isNotOccupied){
				return false;
			}
		}
		if (selectedBlock.GetBlockType() == EnumBlocks.GrowingTree) {//si el bloque a colocar es un arbol
			BlockData blockBelow = Map.Instance.GetBlock((Vector3i)point+Vector3i.down);//puede estar sembrado?
			if(blockBelow.block == null){
				return false;
			}else{
				if(blockBelow.block.GetBlockGroup() != BlockGroup.Fertil){ //si el espacio inferior es fertil, dejar sembrar,
					return false; //de lo contrario no se siembra
				}
			}
		}
		if (selectedBlock is PrefabBlock) {//si el bloque es prefab
			
			//verificar si el espacio esta libre
			PrefabBlock prefabBlock = (PrefabBlock)selectedBlock;
			
			if(!areaClear ((Vector3i)point, selectedBlock, direction, prefabBlock.GetReferencing ())){
				return false;
			}
			
		}



		return true;


	}



	//rotated areaClear
	public bool areaClear(Vector3i? point, Block selectedBlock, BlockDirection direction, byte prefabReferencing)
	{
		PrefabBlock prefabBlock = (PrefabBlock)selectedBlock;
		Vector3i sizes = new Vector3i (prefabBlock.GetSizeX (), 
		                               prefabBlock.GetSizeY (),
		                               prefabBlock.GetSizeZ ());


		Vector3i[] extensionPositions = new Vector3i[0];//lista de posiciones de extencion del prefab

		//cuadrado halla izquierda
		if (prefabBlock.GetReferencing () == 1) {
			extensionPositions = PrefabDecoration.GetExtensionsPositions(GetDirection(- transform.forward), sizes, true);
		} else {
			extensionPositions = PrefabDecoration.GetExtensionsPositions(GetDirection(- transform.forward), sizes);
            
        }


		for (int i = 0;i < extensionPositions.Length; i++) {
			BlockData bd = Map.Instance.GetBlock ((Vector3i)point + extensionPositions [i]);
			if (!bd.IsEmpty ()) {
				return false;
			} else {
				bool getBlockBelowOffset = false;								//verificacion de cercania a la base del prefab
				Vector3i blockBelowOffset = Vector3i.zero;

				if (prefabReferencing == 0 && (extensionPositions [i].y == 0)) { //por defecto [x,y,z] el prefab no esta referenciado (NONE) y ademas su eje y==minimo
					getBlockBelowOffset = true;
					blockBelowOffset = Vector3i.down;
				}

				//Get block below 
				if (prefabReferencing == 1) {//si el prefab tiene un lado referenciado

					if (direction == BlockDirection.X_MINUS || direction == BlockDirection.X_PLUS) {
						if (extensionPositions [i].x == 0) {
							getBlockBelowOffset = true;
						}

						if (direction == BlockDirection.X_PLUS)
							blockBelowOffset = Vector3i.left;
						
						if (direction == BlockDirection.X_MINUS)
							blockBelowOffset = Vector3i.right;

					} else if (direction == BlockDirection.Z_MINUS || direction == BlockDirection.Z_PLUS) {
						if (extensionPositions [i].z == 0) {
							getBlockBelowOffset = true;
						}

						if (direction == BlockDirection.Z_PLUS)
							blockBelowOffset = Vector3i.back;
						
						if (direction == BlockDirection.Z_MINUS)
							blockBelowOffset = Vector3i.forward;

					} else {
						return false;
					}

				}
				



				if (getBlockBelowOffset) {//si hay que pedir el bloque inferior
					if (!Map.Instance.GetBlock((Vector3i)point + extensionPositions [i] + blockBelowOffset).IsSolid ()) {
						return false;
					}
				}
			}
		}//END FOR
		return true;//los espacios son libres
	}
	
	//Devuelve si el espacio alrededor del bloque es de agua
	public bool IsWaterAround(BlockInMap blockInMap) {
		BlockData bd;
		bool isWaterAround = false;
		
		//x+1
		bd = Map.Instance.GetNextBlock(blockInMap, Vector3i.left);
		if (bd.IsFluid()) {
			isWaterAround = true;
		}
		
		//x-1
		bd = Map.Instance.GetNextBlock(blockInMap, Vector3i.right);
		if (bd.IsFluid()) {
			isWaterAround = true;
		}
		
		//z+1
		bd = Map.Instance.GetNextBlock(blockInMap, Vector3i.forward);
		if (bd.IsFluid()) {
			isWaterAround = true;
		}
		
		//z-1
		bd = Map.Instance.GetNextBlock(blockInMap, Vector3i.back);
		if (bd.IsFluid()) {
			isWaterAround = true;
		}
		
		//y+1: arriba
		bd = Map.Instance.GetNextBlock(blockInMap, Vector3i.up);
		if (bd.IsFluid()) {
			isWaterAround = true;
		}

		return isWaterAround;
	}

	private bool IsNotOccupied(Vector3i blockPos, Vector3 charPos) {
		return (Mathf.Abs(blockPos.x - charPos.x) > 0.92f || Mathf.Abs(blockPos.y - charPos.y) > 1.42f || Mathf.Abs(blockPos.z - charPos.z) > 0.92f);
	}

	private bool blockIsWater(BlockData block){
		if (block.IsFluid ()) 			
			return true;
		return false;
	}

	


	#region metodos estaticos de posicion
	//metodos que se repiten 2 veces pero en static y uno con opciones
	public static string GetPositionString(BlockInMap blockInMap) {//opcion de devolver la posicion del bloque actual recibido como objeto
		return (GetPositionString(blockInMap, false));
	}
	
	public static string GetPositionString(BlockInMap blockInMap, bool absolute) {//opcion de enviar el bloque como objeto, absoluto pregunta si es absoluto o relativo
		//absoluto, relativo
		if (absolute) {
			Vector3i worldPosition = Map.Instance.GetWorldPosition(blockInMap);
			string x = worldPosition.x.ToString();
			string y = worldPosition.y.ToString();
			string z = worldPosition.z.ToString();
			return x + ',' + y + ',' +z;
		}
		else {
			string cx = blockInMap.chunkPosition.x.ToString();
			string cy = blockInMap.chunkPosition.y.ToString();
			string cz = blockInMap.chunkPosition.z.ToString();
			string bx = blockInMap.localPosition.x.ToString();
			string by = blockInMap.localPosition.y.ToString();
			string bz = blockInMap.localPosition.z.ToString();
			return cx + ',' + cy + ',' +cz+" | "+bx + ',' + by + ',' +bz;
		}
	}
	#endregion
}
