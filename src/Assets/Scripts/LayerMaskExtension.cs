/*
 * Tests a layer's bit in the mask value: layer 3 checks bit 1 << 3, which is 8.
 */
using UnityEngine;

public static class LayerMaskExtension
{
    public static bool Contains(this LayerMask self, int layer)
    {
        return ((self.value & (1 << layer)) != 0);
    }

    public static bool Contains(this LayerMask self, GameObject go)
    {
        return Contains(self, go.layer);
    }
}
