/*
 * Base for components that scroll a view to given contents.
 */
using UnityEngine;

public abstract class Scrolling : MonoBehaviour
{
    public abstract void ScrollContents(Transform contents);
}
