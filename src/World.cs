using UnityEngine;

public class World {
	//cada mundo tiene un slot (entero 1,2,3).
	//isNew (tamaño x,z y imagen)
	public int slot;
	public bool isNew;

	public int sizeX;
	public int sizeZ;

	public Sprite image;
	public string storeID;

	public World(int slot,bool isNew,int sizeX,int sizeZ,string storeID,Sprite image){
		this.slot = slot;
		this.isNew = isNew;
		this.sizeX = sizeX;
		this.sizeZ = sizeZ;
		this.storeID = storeID;
		this.image = image;

	}
	
	public void Delete(){//borrar por completo
		isNew = true;
		sizeX = 0;
		sizeZ = 0;
		image = null;

	}
}
