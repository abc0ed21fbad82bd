/*
 * Turns a JumpPoint rectangle into a trigger. On the first player entry it raises the jump event
 * with that point, or, for map name "mp99999", it disables all objects and loads the Title scene
 * instead. SetJumpPoint builds the collider, and SetJumpMapEvent must supply a channel before any
 * entry.
 */
using System;
using UnityEngine;

public class MapJumper : MonoBehaviour
{
    [SerializeField, ReadOnly] LayerMask playerLayerMask;
    [SerializeField, ReadOnly] JumpPoint jumpPoint;

    [Header("Game Evnets")]
    [SerializeField] JumpPointEventChannelSO onJumpMap;

    bool isActivated = false;

    public void SetJumpPoint(JumpPoint jumpPoint)
    {
        this.jumpPoint = jumpPoint;

        var collider = GetComponent<BoxCollider2D>();
        if (collider == null)
            collider = gameObject.AddComponent<BoxCollider2D>();

        collider.isTrigger = true;
        collider.offset = Vector2.zero;
        // Corners A and B give the size and centre: A (0,0) and B (4,2) give size (4,2) and
        // position (2,1), with zero offset.
        collider.size = jumpPoint.areaPointB - jumpPoint.areaPointA;
        transform.position = jumpPoint.areaPointA + collider.size / 2;

        playerLayerMask = LayerMask.GetMask("Player");
    }

    public void SetJumpMapEvent(JumpPointEventChannelSO onJumpMap)
    {
        this.onJumpMap = onJumpMap;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isActivated)
            return;

        if (playerLayerMask.Contains(collision.gameObject))
        {
            if (jumpPoint.mapName == "mp99999")
            {
                ObjectManager.Instance.DisableAllObjects();
                SceneManager.Instance.LoadScene("Title", isBgmFadeOut:true, isSceneFadeOut:true);
                return;
            }
            // Latched so that later entries are ignored; the Title branch returns before reaching
            // this.
            isActivated = true;
            onJumpMap.RiseEvent(jumpPoint);
        }
    }
}
