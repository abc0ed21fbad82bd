/*
 * Places an invisible trigger at an appear point and spawns one object there through
 * ObjectManager. The spawn happens one frame after setup when install is 2, or when a Player-layer
 * collider enters the trigger. Spawning picks a facing, stores the result for GetKoumajouObject,
 * raises OnSpawned and deactivates the activator, so it cannot fire again while it stays inactive.
 * SetAppearPoint must run first, because it sets the position, the collider and the layer mask.
 */
using System;
using UnityEngine;

public class KoumajouObjectActivator : MonoBehaviour
{
    [SerializeField][ReadOnly]
    private AppearPoint.Data appearPointData;
    [SerializeField][ReadOnly]
    private LayerMask playerLayerMask;
    [SerializeField][ReadOnly]
    private KoumajouObject spawnedKouamjouObject;

    private BoxCollider2D boxCollider2D;
    private SpriteRenderer spriteRenderer;

    public event Action<KoumajouObjectActivator, KoumajouObject> OnSpawned;

    public AppearPoint.Data AppearPointData => appearPointData;

    public void SetAppearPoint(AppearPoint.Data appearPointData)
    {
        this.appearPointData = appearPointData;
        transform.position = appearPointData.pos;

        boxCollider2D = GetComponent<BoxCollider2D>();
        if (boxCollider2D == null)
            boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
        boxCollider2D.isTrigger = true;
        boxCollider2D.offset = Vector2.zero;
        // The box size is the area's width and height, and with a zero offset it is centred on
        // pos. For example, corners (2,1) and (8,5) give a 6×4 box around pos.
        Vector2 areaVector = new Vector2(appearPointData.AreaRightTopPoint.x - appearPointData.AreaLeftBottomPoint.x,
                                         appearPointData.AreaRightTopPoint.y - appearPointData.AreaLeftBottomPoint.y);
        boxCollider2D.size = areaVector;

        playerLayerMask = LayerMask.GetMask("Player");

        // Spawning a frame later lets a caller subscribe to OnSpawned after SetAppearPoint
        // returns.
        if (appearPointData.install == 2)
            StartCoroutine(SpawnKoumajouObjectNextFrame());
    }

    System.Collections.IEnumerator SpawnKoumajouObjectNextFrame()
    {
        yield return null;
        SpawnKoumajouObject();
    }

    public KoumajouObject GetKoumajouObject()
    {
        return spawnedKouamjouObject;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // 아마 지금은 트리거에 다른 오브젝트가 없겠지만 혹시 모르니까
        if (playerLayerMask.Contains(collision.gameObject))
        {
            SpawnKoumajouObject();
        }
    }

    private void SpawnKoumajouObject()
    {
        bool isFacingRight = false;
        if (appearPointData.playerFacing == PlayerFacing.Right)
        {
            isFacingRight = true;
        }
        else if (appearPointData.playerFacing == PlayerFacing.Left)
        {
            isFacingRight = false;
        }
        else
        {
            // With no fixed facing, the object faces right when the player is to the right of the
            // activator.
            isFacingRight = (FindObjectOfType<Player>().transform.position.x > transform.position.x);
        }

        // The flag passed here is true for every install value except 1.
        spawnedKouamjouObject = Singleton<ObjectManager>.Instance.GetKoumajouObject(appearPointData.objectName, transform.position,
            isFacingRight, appearPointData.motionIndex, 0, (appearPointData.install != 1), -1);

        OnSpawned?.Invoke(this, spawnedKouamjouObject);


        gameObject.SetActive(false);
    }
}
