/*
 * Each LateUpdate places the object at the scroll value plus Offset, with the vertical scroll
 * negated.
 */
using UnityEngine;

public class UI_TrickViewer : BRIMEVO_Scroll
{
    public Vector2 Offset;
    private void LateUpdate()
    {
        Vector3 position = transform.localPosition;
        position.x = GetScroll().x + Offset.x;
        position.y = -GetScroll().y + Offset.y;
        transform.localPosition = position;
    }
}
