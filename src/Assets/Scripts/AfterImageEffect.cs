/*
 * Draws a trail of fading sprite copies behind a moving object. Start builds a fixed pool of
 * hidden child SpriteRenderers. The first Updates call detaches all of them and shows them at one
 * spot, and each later call shifts every ghost one slot back before placing the newest frame in
 * slot 0. Stop hides the pool and reparents it, so the next Updates call starts a fresh trail.
 */
using UnityEngine;

public class AfterImageEffect : MonoBehaviour
{
    [Header("Sorting Order")]
    [SerializeField] string layerName = "Player";
    [SerializeField] int sortingOrder = 0;

    [Header("Effects")]
    [SerializeField] int ghostCount = 6;
    [SerializeField] float startingAlpha = 100f;
    [SerializeField] float alphaDifferecne = 15f;

    public bool IsPlaying { get; protected set; }

    SpriteRenderer[] renderers;
    private void Start()
    {
        IsPlaying = false;
        // The pool size is fixed here, so changing ghostCount after Start has no effect.
        renderers = new SpriteRenderer[ghostCount];
        for (var i = 0; i < ghostCount; ++i)
        {
            var obj = new GameObject(string.Format("affterEffect_{0}", i));
            obj.SetActive(false);
            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector3.zero;
            renderers[i] = obj.AddComponent<SpriteRenderer>();
            renderers[i].sortingLayerName = layerName;
            // Each later ghost sorts one step lower, so with sortingOrder 0 ghost 3 draws at -3,
            // behind the newer ones.
            renderers[i].sortingOrder = this.sortingOrder - i;
        }
    }

    public void Stop()
    {
        for (var i = 0; i < renderers.Length; ++i)
        {
            renderers[i].transform.SetParent(transform);
            renderers[i].gameObject.SetActive(false);
        }
        IsPlaying = false;    
    }

    private void OnDestroy()
    {
        // 떼어 낸 잔상은 주인이 없어져도 남으므로 함께 지운다
        if (renderers == null) return;
        for (var i = 0; i < renderers.Length; ++i)
            if (renderers[i] != null) Destroy(renderers[i].gameObject);
    }

    public void Updates(Sprite sprite, bool isFacingRight, Vector3 pos)
    {
        if (!IsPlaying)
        {
            IsPlaying = true;
            for (var i = 0; i < renderers.Length; ++i)
            {
                renderers[i].gameObject.SetActive(true);
                renderers[i].sprite = sprite;
                // Alpha is set only here and stays tied to the slot rather than the frame: with
                // the defaults, ghost 0 gets 100/255 (about 0.39) and ghost 5 gets 25/255.
                renderers[i].color = new Color(1f, 1f, 1f, (startingAlpha - alphaDifferecne * i) / 255f);
                renderers[i].flipX = !isFacingRight;
                // Detaching lets the ghosts stay at the world positions where frames were drawn
                // instead of following the owner.
                renderers[i].transform.SetParent(null);
                renderers[i].transform.position = pos;
            }
        }
        else
        {
            // Walks from the tail down to slot 1, so each slot copies its neighbour's old values
            // before they are overwritten. Slot 0 then takes the new frame.
            for (var i = renderers.Length - 1; i > 0; --i)
            {
                renderers[i].sprite = renderers[i - 1].sprite;
                renderers[i].flipX = renderers[i - 1].flipX;
                renderers[i].transform.position = renderers[i - 1].transform.position;
            }
            renderers[0].sprite = sprite;
            renderers[0].flipX = !isFacingRight;
            renderers[0].transform.position = pos;
        }
    }
}
