/*
 * Receives drag events from the EventSystem and sorts each finished drag into one of four
 * directions by its dominant axis.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SwipeManager : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{

    enum DraggedDirection
    {
        Up,
        Down,
        Right,
        Left
    }

    public LampControl lamp;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only the press and release points count; the path in between is ignored.
        Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;

        // Calls the method to get direction of drag
        GetDragDirection(dragVectorDirection);
    }

    private DraggedDirection GetDragDirection(Vector3 dragVector)
    {
        float positiveX = Mathf.Abs(dragVector.x);
        float positiveY = Mathf.Abs(dragVector.y);

        DraggedDirection draggedDir;

        // The larger absolute component wins and a tie goes vertical. For example, (0.6, -0.8)
        // gives Down, and a release at the press point (zero vector) also gives Down.
        if (positiveX > positiveY)
        {
            draggedDir = (dragVector.x > 0) ? DraggedDirection.Right : DraggedDirection.Left;
        }
        else
        {
            draggedDir = (dragVector.y > 0) ? DraggedDirection.Up : DraggedDirection.Down;
        }

        return draggedDir;
    }
}
