/*
 * Shared compile-time values: four video identifier strings, a fly duration, three draw-distance
 * levels from high to low, and three time intervals.
 */
using UnityEngine;

public class GameConstants
{
    public const string EggVideoId = "Egg";
    public const string VoxelVideoId = "Voxel";
    public const string LoveVideoId = "Love";
    public const string FlyVideoId = "Fly";

    public const float FlyTime = 600;

    public const int DrawDistanceHigh = 1000;
    public const int DrawDistanceMedium = 60;
    public const int DrawDistanceLow = 30;

    public const int TimeTillRate = 300;
    public const int TimeBetweenInterstitials = 300;
    public const int TimeBetweenNews = 300;
}
