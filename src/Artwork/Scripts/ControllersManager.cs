/*
 * A MonoBehaviour whose Start and Update hooks run no code.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ControllersManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {

    }


}
