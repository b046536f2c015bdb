using UnityEngine;
using UnityEngine.EventSystems;

public class Panel_Guide_Script : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Event-system handler; the panel removes itself entirely instead of hiding.
    /// </summary>
    public void Close_Panel(BaseEventData data)
    {
        Destroy(this.gameObject);
    }
}
