using UnityEngine;
using NaughtyAttributes;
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
