/*
 * Polls for the B key each frame; the branch holds no code.
 */
using UnityEngine;

namespace Dalmedex.NX
{
public class KeyboardController : MonoBehaviour
{
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.B))
        {
        }
    }
}
}
