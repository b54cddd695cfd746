/*
 * Holds three fixed lists of short dragon reaction phrases, agreeing, refusing and neutral, for
 * other code to draw from.
 */
using UnityEngine;

public class PonyReplies {

    /// <summary>
    /// Fourteen agreeing reactions; the arrays are public and not readonly, so any code may replace
    /// them.
    /// </summary>
    public static string[] PositiveReplies = new string[]{"Roars in agreement", "Gently bows head", "Gets fired up", "Smoke signals yes", "Flaps wings in agreement", "Licks your face",
        "Breathes fire once for yes", "Gives you a cheeky wink", "Nuzzles into you", "Nods enthusiastically", "Offers you some gold", "Grins at you",
        "Somehow gives you a big thumbs up", "Laughs deeply"};


	/// <summary>
	/// Seventeen refusing reactions.
	/// </summary>
	public static string[] NegativeReplies = new string[]{"Snorts disapprovingly", "Growls deeply", "Bares fangs at you", "Swipes claws at you", "Does a simple jig that you assume means no", 
        "Breathes fire twice for no", "Glares at you menacingly", "Acts covetously", "Thwaks tail in your face", "Squints eyes angrily at you", 
        "Rears up on their hind legs", "Smoulders grumpily", "Roars aggressively", "Boos at you", "Groans", "Rolls eyes", "Flys Off"};

	/// <summary>
	/// Fourteen reactions that neither agree nor refuse.
	/// </summary>
	public static string[] RandomReplies = new string[]{"Foo Row Drah", "Does a mighty impressive backflip", "Huffs and puffs", "Does a barrell roll", "Does dragon type things", 
        "Wonders if you taste good", "Claws ground", "Stares blankly into the middle distance", "Slightly burns your shirt", "Curls up to sleep", "Swishes tail", "Does a 360", 
        "Coughs in a plume of smoke", "Rolls over like a dog"};
}
