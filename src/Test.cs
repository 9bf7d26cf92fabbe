/*
 * Declares a component whose Start and Update bodies are empty, so it does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Test : MonoBehaviour {

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
