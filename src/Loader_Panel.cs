/*
 * Spins the assigned transform 2 degrees per frame about z, after all Update calls.
 */
using UnityEngine;

public class Loader_Panel : MonoBehaviour
{
    [SerializeField] Transform Loader_Transform;
    private void LateUpdate()
    {
        Loader_Transform.Rotate(0, 0, -2);
    }
}
