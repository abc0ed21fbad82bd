/*
 * Turns an effect point into a trigger box that switches the player's map water effect on when a
 * Player-layer collider enters and off when it leaves.
 */
using UnityEngine;


public class MapEffectArea : MonoBehaviour
{
    [SerializeField][ReadOnly]
    private EffectPoint effectPoint;
    [SerializeField][ReadOnly]
    private LayerMask playerLayerMask;

    public void SetEffectPoint(EffectPoint effectPoint)
    {
        this.effectPoint = effectPoint;

        BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
        if(boxCollider2D == null)
            boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
        boxCollider2D.isTrigger = true;

        boxCollider2D.offset = Vector2.up * -2.6f;
        // The size spans point A to point B, and the object sits at their midpoint; the offset
        // then lowers the box by 2.6. Example: A (0,0) and B (10,4) give size (10,4), position
        // (5,2) and box centre (5,-0.6).
        boxCollider2D.size = effectPoint.areaPointB - effectPoint.areaPointA;
        transform.position = effectPoint.areaPointA + boxCollider2D.size / 2f;

        playerLayerMask = LayerMask.GetMask("Player");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (playerLayerMask.Contains(collision.gameObject))
        {
            collision.GetComponent<Player>().SetMapWaterEffect(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (playerLayerMask.Contains(collision.gameObject))
        {
            collision.GetComponent<Player>().SetMapWaterEffect(false);
        }
    }
}
