using System;

/// <summary>
/// A creature's saved data: its type, name, happiness (0 to 1) and where it was when saved.
/// </summary>
[Serializable]
public class Creature
{
    public enum CreatureType
    {
        Earth,
        SpyroDragon, AquaDragon, BananaDragon, BlueDragon, BlueOrangeDragon, DarkPurpleDragon, DarkRedDragon,
        GreenDragon, LightBlueDragon, LightPinkDragon, LimeDragon, OrangeDragon, PeachDragon, PinkDragon,
        PurpleDragon, RainbowDragon, RedDragon, RedBlackDragon, VioletDragon, WhiteDragon, YellowDragon
    }

    public CreatureType Type;
    public string CreatureName;
    public float Happiness;
    public WorldPos worldPos;

    /// <summary>
    /// Mounting needs at least half happiness.
    /// </summary>
    public bool CanMount()
    {
        return Happiness >= 0.5f;
    }
}
