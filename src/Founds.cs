/*
 * Component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class Founds : MonoBehaviour {

    void Start () {

    }

    void Update () {

    }
}
