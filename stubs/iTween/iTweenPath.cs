// Stand-in for iTweenPath, the iTween companion component that keeps a named list of path nodes
// in the scene; iTweenPath.GetPath(name) hands them to iTween.MoveTo's "path" key.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    // Every iTweenPath seen so far; destroyed ones are dropped on lookup. The name is read at
    // lookup time, so it may be set after AddComponent.
    private static readonly List<iTweenPath> registry = new List<iTweenPath>();

    private void Awake() { Register(); }
    private void OnEnable() { Register(); }

    private void Register()
    {
        if (!registry.Contains(this)) registry.Add(this);
    }

    /// <summary>Nodes of the active iTweenPath named name, or null when there is none.</summary>
    public static Vector3[] GetPath(string name)
    {
        registry.RemoveAll(p => p == null);
        foreach (iTweenPath p in registry)
            if (p.pathName == name && p.enabled && p.gameObject.activeInHierarchy && p.nodes != null)
                return p.nodes.ToArray();
        return null;
    }
}
