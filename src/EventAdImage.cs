/// <summary>
/// Raised by the house-ad manager when the image of the advert in that slot is in place.
/// </summary>
public delegate void EventAdImage(string slotId);
