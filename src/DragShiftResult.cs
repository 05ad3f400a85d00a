/// <summary>
/// How well a gear shift in the drag race was timed (SceneManager.OnDragCarShift).
/// </summary>
public enum DragShiftResult
{
    Perfect
}
