/// <summary>
/// A dragon: it flies its rider and gets the fire button.
/// </summary>
public class AVDragonController : AVPonyController
{
    public override bool Flying { get { return true; } }
}
