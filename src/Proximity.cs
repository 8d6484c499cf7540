/*
 * Each frame, feeds the player's position into this renderer's material shader.
 */
using UnityEngine;

public partial class Proximity : MonoBehaviour {
    void Update () {
        if (player != null) {
            // Writing to sharedMaterial changes every renderer that uses this material, not just
            // this one.
            renderer.sharedMaterial.SetVector("_PlayerPosition", player.position);
        }
    }
}
