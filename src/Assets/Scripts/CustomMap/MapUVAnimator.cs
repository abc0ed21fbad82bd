/*
 * Scrolls the texture offset on each listed mesh renderer by a fixed amount per physics step. It
 * can optionally first give each renderer its own material copy, so the writes land on a material
 * owned by that renderer.
 */
using UnityEngine;

public class MapUVAnimator : MonoBehaviour
{
    [SerializeField] bool IsDuplicateMaterialOnStart = true;

    [SerializeField] MapUVAnimation[] mapUVAnimations;

    [System.Serializable]
    public class MapUVAnimation
    {
        public MeshRenderer meshRenderer;
        public Vector2 offsetChangePerTick;
        /// <summary>
        /// Starts from zero and accumulates, so the value written each step is the running total.
        /// </summary>
        Vector2 currentOffset;
        public void UpdateOffset()
        {
            currentOffset += offsetChangePerTick;
            meshRenderer.material.SetVector("_Offset", currentOffset);
        }
    }

    private void Awake()
    {
        if (IsDuplicateMaterialOnStart)
            foreach (var animEntry in mapUVAnimations)
            {
                animEntry.meshRenderer.material = new Material(animEntry.meshRenderer.material);
            }
    }

    /// <summary>
    /// Speed follows the fixed timestep: 0.01 per tick at 50 ticks per second scrolls 0.5 per
    /// second.
    /// </summary>
    void FixedUpdate()
    {
        foreach (var animEntry in mapUVAnimations)
        {
            animEntry.UpdateOffset();
        }
    }
}
