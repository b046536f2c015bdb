using UnityEngine;

public class Flower_Script : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Fires an Animator trigger on this object; the trigger name must match one defined in the
    /// attached controller.
    /// </summary>
    public void ChangStatus(string Trigger_Name)
    {
        this.gameObject.GetComponent<Animator>().SetTrigger(Trigger_Name);
    }

}
