/*
 * Destroys its own GameObject time_alive seconds after Start runs.
 */
using UnityEngine;

public class CoinChild : MonoBehaviour
{
    public float time_alive;

    void Start()
    {
        Destroy();
    }

    void Destroy()
    {
        Destroy(gameObject, time_alive);
    }

}
