/*
 * Holds an Inspector-assigned target Transform; Start and Update are empty.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        
    }

    void Update()
    {
    }
}
