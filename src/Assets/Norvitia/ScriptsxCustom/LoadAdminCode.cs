/*
 * Spawns the loading sprite prefab at start and parents it under the given anchor at its local
 * origin.
 */
using UnityEngine;

public class LoadAdminCode : MonoBehaviour
{

    public GameObject PrefabSpriteLoad;
    public Transform TransformAnchor;
    void Start()
    {
        GameObject go = Object.Instantiate(PrefabSpriteLoad, Vector3.zero, Quaternion.identity);
        go.transform.parent = TransformAnchor;
        go.transform.localPosition = Vector3.zero;
    }
}
