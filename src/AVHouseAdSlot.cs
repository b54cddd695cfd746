using System.Collections.Generic;

/// <summary>
/// The adverts of one house-ad slot, handed out in turn; the default advert where there are none.
/// </summary>
public class AVHouseAdSlot {

	public string Name;
	public AVHouseAd DefaultAdvert;

	private List<AVHouseAd> adverts = new List<AVHouseAd>();
	private int next = 0;

	public void AddAdvert(AVHouseAd advert) {
		adverts.Add(advert);
	}

	public void Reverse() {
		adverts.Reverse();
	}

	public AVHouseAd GetNextAdvert() {
		if (adverts.Count == 0) {
			return DefaultAdvert;
		}
		AVHouseAd advert = adverts[next];
		next = (next + 1) % adverts.Count;
		return advert;
	}
}
