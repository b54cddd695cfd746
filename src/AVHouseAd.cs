using UnityEngine;

/// <summary>
/// One advert of the house-ad XML, with its image once it is loaded.
/// </summary>
public class AVHouseAd {

	public int updateTime;
	public string slotId;
	public string adURL;
	public string imageURL;
	public bool HD;
	public float x;
	public float y;
	public bool active;
	public bool defaultAd;
	public Texture2D image;
}
