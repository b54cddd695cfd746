/// <summary>
/// A rideable creature; placing a block onto one is refused.
/// </summary>
public class AVPonyController : AVAIController
{
}
