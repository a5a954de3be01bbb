/*
 * A MonoBehaviour whose Awake, Start and Update do nothing.
 */
using UnityEngine;

public class ResouceLoad : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

}
