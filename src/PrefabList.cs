/*
 * Caches Resources.Load results by name so each path loads once; a failed load caches null, and
 * that null is returned again later.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PrefabList
{
	private static Dictionary<string,GameObject> prefabs = new Dictionary<string, GameObject>();
	
	public static GameObject Load(string name)
	{
		if(prefabs.ContainsKey(name))
		{
			return prefabs[name];
		}
		
		GameObject prefab = (GameObject)Resources.Load(name);
		prefabs.Add(name,prefab);
		
		return prefab;
	}
}
