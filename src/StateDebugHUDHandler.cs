/*
 * Component with empty Start and Update, so it does nothing.
 */
using UnityEngine;

public class StateDebugHUDHandler : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
