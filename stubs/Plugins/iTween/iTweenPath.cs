// Stands in for iTweenPath (iTween Visual Path Editor's named path component): nodes kept in the object's
// local space; GetPath(name) gives them in world space for the enabled path of that name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	static readonly List<iTweenPath> enabledPaths = new List<iTweenPath>();

	public string pathName = "";
	public List<Vector3> localNodes = new List<Vector3>();

	void OnEnable()
	{
		if (!enabledPaths.Contains(this))
			enabledPaths.Add(this);
	}

	void OnDisable()
	{
		enabledPaths.Remove(this);
	}

	void OnDestroy()
	{
		enabledPaths.Remove(this);
	}

	public static Vector3[] GetPath(string requestedName)
	{
		enabledPaths.RemoveAll(p => p == null);
		foreach (iTweenPath p in enabledPaths)
		{
			if (string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase))
				return p.localNodes.ConvertAll(n => p.transform.TransformPoint(n)).ToArray();
		}
		return null;
	}
}
