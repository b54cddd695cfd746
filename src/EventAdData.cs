/// <summary>
/// Raised by the house-ad manager when its advert list has been read.
/// </summary>
public delegate void EventAdData();
