using UnityEngine;

public class bg3dPrefabs : MonoBehaviour
{
    void Awake()
    {
        // Loads from a Resources folder; Instantiate throws if no prefab named "shops" exists.
        GameObject prefab = (GameObject)Resources.Load("shops");

        
        GameObject inst = Instantiate(prefab, transform.position, Quaternion.identity);
        // Parented after creation, so the spawn position is world space and then kept under this
        // object.
        inst.transform.parent = transform;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
