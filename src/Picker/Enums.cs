/*
 * Two option enums for a picker: which item it starts on, and when it sends its events.
 */
namespace Picker
{
    public enum InitialPosition
    {
        FirstItem = 0,
        MiddleItem,
        LastItem,
        SelectItemIndex,
        NearItem
    }

    public enum WhenToSendEvents
    {
        Always = 0,
        OnlyScrollStops
    }
}
