/*
 * Gives game code one static entry point to Android plugins, a house-ad system and the Unity Ads
 * SDK, with ids and keys read from a JSON "Keys" resource through GetKey. Each service is a
 * MonoBehaviour made on first access by a static property and kept across scene loads. The AdMob,
 * analytics and native managers have do-nothing virtual base methods, and their Android subclasses
 * forward each call to a Java singleton fetched in Awake. The house-ad manager loads cached XML
 * and images from persistent storage, downloads fresh XML in a coroutine, merges ads by slot id,
 * and downloads one missing image at a time from Update.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;


public class PluginInterface
{
    /// <summary>
    /// Flags that combine into banner positions; the side flags use separate bits so they can be
    /// ORed with the top and bottom flags.
    /// </summary>
    public enum AVAdPositionConfiguration
    {
        eAdConfigTop = 0x0001,
        eAdConfigBottom = 0x0002,
        eAdConfigLeft = 0x0004,
        eAdConfigRight = 0x0008,
        eAdConfigCenter = 0x0010,

        eAdConfigBottomLeft = eAdConfigBottom | eAdConfigLeft,
        eAdConfigBottomRight = eAdConfigBottom | eAdConfigRight,

        /// <summary>
        /// Adding two flags with no bits in common gives the same value as OR: 0x0002 + 0x0010 =
        /// 0x0012.
        /// </summary>
        eAdConfigBottomCenter = eAdConfigBottom + eAdConfigCenter,

        eAdConfigTopLeft = eAdConfigTop | eAdConfigLeft,
        eAdConfigTopRight = eAdConfigTop | eAdConfigRight,

        eAdConfigTopCenter = eAdConfigTop + eAdConfigCenter
    }

	#region AdMob
	
	/// <summary>
	/// Backing field for AdmobInstance; it stays null until the property is first read.
	/// </summary>
	private static AdMob admobInstance;
	
	/// <summary>
	/// Base banner and interstitial API whose virtual methods do nothing, so on this type every
	/// call is a no-op; AdMobAndroid overrides them to reach the Java plugin.
	/// </summary>
	public class AdMob : MonoBehaviour
	{
		protected bool m_ShowingAdvert;
        protected AVAdPositionConfiguration m_BannerConfig = AVAdPositionConfiguration.eAdConfigBottomCenter;

        /// <summary>
        /// Works on the shared AdmobInstance rather than this object, in a fixed order: application
        /// id first, then banner, then interstitial, each key read from the AdMob section of the
        /// Keys resource.
        /// </summary>
        public  void Create ()
		{
			PluginInterface.AdmobInstance.SetApplicationID (PluginInterface.GetKey("AdMob/AndroidApplicationKey"));
            PluginInterface.AdmobInstance.CreateBanner (PluginInterface.GetKey("AdMob/AndroidBannerKey"));
            PluginInterface.AdmobInstance.CreateInterstitial (PluginInterface.GetKey("AdMob/AndroidInterstitialKey"));
		}
		
		public virtual void SetApplicationID (string key)
		{
			
		}
		
		public virtual void CreateBanner (string key)
		{
			
		}

        /// <summary>
        /// The config is stored before ShowBanner runs, so the stored position is already set when
        /// the banner is shown.
        /// </summary>
        public virtual void ShowBannerWithConfiguration(AVAdPositionConfiguration config)
        {
            SetBannerConfiguration(config);
            ShowBanner();
        }

        public virtual void SetBannerConfiguration(AVAdPositionConfiguration config)
        {
            m_BannerConfig = config;
        }

        public virtual void ShowBanner ()
		{
			
		}
		
		public virtual void HideBanner ()
		{
			
		}
		
		/// <summary>
		/// The base returns 0; the Android override returns the plugin's integer height converted
		/// to float.
		/// </summary>
		public virtual float GetBannerHeight ()
		{
			return 0;
		}
		
		public bool IsAdvertShowing()
		{
			return m_ShowingAdvert;
		}
		
		public virtual void CreateInterstitial (string key)
		{
			
		}
			
		public virtual bool IsInterstitialReady ()
		{
			return false;
		}
		
		public virtual void ShowIntersitial ()
		{
		}

        public virtual void RefreshBanner()
        {
        }

    }
	
	/// <summary>
	/// Creates an AdMobAndroid on a new GameObject on first read; the name and DontDestroyOnLoad
	/// are applied again on every read.
	/// </summary>
	public static AdMob AdmobInstance
	{
		get
		{
			if (admobInstance == null)
                admobInstance = new GameObject ().AddComponent<AdMobAndroid> ();

            admobInstance.gameObject.name = "AdMobManager";

			GameObject.DontDestroyOnLoad (admobInstance.gameObject);

            return admobInstance;
		}
	}
	#endregion
	
	public class AdMobAndroid : AdMob
	{
		/// <summary>
		/// Set in Awake; every override below calls through it, so it must exist before any of them
		/// run.
		/// </summary>
		AndroidJavaObject adMobJava;
		
		/// <summary>
		/// AddComponent runs Awake at once on an active GameObject, so the Java instance exists by
		/// the time the AdmobInstance getter returns. The current Unity activity is passed to the
		/// Java getInstance call.
		/// </summary>
		void Awake()
		{
			// load the AdMob instance
			Debug.Log ("AV admob awake");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass javaClass = new AndroidJavaClass("com.torriro.unityplugins.admob.AdMobManager");
			adMobJava = javaClass.CallStatic<AndroidJavaObject>("getInstance", jo);

        }

        public override void SetApplicationID(string key)
        {
            adMobJava.Call("setApplicationID", key);
        }

        public override void CreateBanner(string key)
		{
			// The banner is requested with the "SMART_BANNER" size name along with its key.
			adMobJava.Call ("setBannerKeyAndInitialize", key, "SMART_BANNER");
		}
        public override void CreateInterstitial(string key)
        {
            adMobJava.Call("setInterstitialKeyAndInitialize", key);
        }

        public override void ShowIntersitial()
        {
            adMobJava.Call("showInterstitial");
        }

        public override void ShowBanner ()
		{
			adMobJava.Call ("showBanner");
		}
		
		public override void HideBanner ()
		{
			adMobJava.Call ("hideBanner");
		}

        public override float GetBannerHeight()
        {
            // The Java side returns an int, which is widened to the float the base signature
            // needs.
            return adMobJava.Call<int>("getBannerHeight");
        }
    }

	#region GoogleAnalytics
	
	private static GoogleAnalytics googleAnalyticsInstance;

    /// <summary>
    /// Analytics base whose methods are empty; GoogleAnalyticsAndroid forwards the virtual ones to
    /// Java.
    /// </summary>
    public class GoogleAnalytics : MonoBehaviour
    {

        public void Create()
        {

        }

        public virtual void LogEvent(string category, string action, string opt_label, long opt_value)
        {

        }

        public virtual void LogPageView(string page)
        {

        }

        public virtual void Dispatch()
        {

        }
    }
    public class GoogleAnalyticsAndroid : GoogleAnalytics
	{
		AndroidJavaObject googleAnalyticsJava;
		
		void Awake()
		{
			// load the service instance
			Debug.Log ("AV google analytics awake");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass javaClass = new AndroidJavaClass("com.torriro.unityplugins.googleanalytics.GoogleAnalyticsManager");
			// The analytics key from the Keys resource is passed to the Java getInstance together
			// with the current activity, so the key has to be in Keys before this component is
			// added.
			googleAnalyticsJava = javaClass.CallStatic<AndroidJavaObject>("getInstance", jo, PluginInterface.GetKey("GoogleAnalytics/AndroidAnalyticsKey"));
		}
			   
		public override void LogEvent (string category, string action, string opt_label, long opt_value)
		{
			// opt_value is passed to Java as a long.
			googleAnalyticsJava.Call ("logEvent", category, action, opt_label, opt_value);
		}
		
		public override void LogPageView (string page)
		{
			googleAnalyticsJava.Call ("logPageView", page);
		}
		
		public override void Dispatch ()
		{
			googleAnalyticsJava.Call ("dispatch");
		}
	}
	
	public static GoogleAnalytics GoogleAnalyticsInstance
	{
		get
		{
			// Only the first read creates the component; later reads reuse it and reapply the
			// name.
			if (googleAnalyticsInstance == null)
                googleAnalyticsInstance = new GameObject ().AddComponent<GoogleAnalyticsAndroid> ();
			
			googleAnalyticsInstance.gameObject.name = "googleAnalyticsManager";
			
			// keep the android service between scene switches
			GameObject.DontDestroyOnLoad (googleAnalyticsInstance.gameObject);
			
            return googleAnalyticsInstance;
		}
	}
	
	#endregion GoogleAnalytics
	
	#region AVHouseAds

	/// <summary>
	/// Backing field for HouseAdInstance.
	/// </summary>
	private static AVHouseAdManager m_HouseAdInstance;
	
	/// <summary>
	/// Keeps a list of house ads parsed from XML, together with their textures. Cached data is
	/// loaded first, then fresh XML is fetched in the background. Images are filled in one at a
	/// time from Update. Listeners hear about new data and new images through the two events and
	/// OnAdsFetched.
	/// </summary>
	public class AVHouseAdManager : MonoBehaviour
	{
		private string m_XmlSrc = string.Empty;
		/// <summary>
		/// Minimum age of the stored update time before RequiresXmlUpdate asks for a new download.
		/// </summary>
		private const int MINUTES_BEFORE_XML_REFRESH = 60;

        public class HouseAdUrls
        {
            public static string GetUrlForCurrentPlatform()
            {
                // The base link comes from Keys; DownloadXmlFromServer appends "/true" to it.
                return GetKey("HouseAds/AndroidLink");
            }
        }

		public event EventAdData advertDataUpdated;
		public event EventAdImage advertImageDownloaded;
		
		protected virtual void AdvertDataUpdated()
		{
			if(advertDataUpdated != null) advertDataUpdated();
		}
		
		protected virtual void AdvertImageDownloaded(string slotId)
		{
			if(advertImageDownloaded != null) advertImageDownloaded(slotId);
		}
		
		/// <summary>
		/// Stays null until ParseXmlFile sees its first "ad" element, so readers check for null
		/// first.
		/// </summary>
		private List<AVHouseAd> m_AdvertList;

		private AVHouseAd m_CurrentAdvert;
		private AVHouseAd m_CurrentFullscreenAdvert;
		
		/// <summary>
		/// Set while DownloadXmlFromServer runs; it blocks a second XML download and keeps Update
		/// from starting image downloads during it.
		/// </summary>
		private bool m_IsDownloadingNewXML = false;
		/// <summary>
		/// Set while DownloadImageForAdvert runs, so Update starts only one image download at a
		/// time.
		/// </summary>
		private bool m_IsDownloadingImage = false;
		
		
		/// <summary>
		/// Gets the XML from server. If force is true, it'll get it even if our HouseAdMinutes minimum hasn't expired.
		/// </summary>
		/// <param name="force">If set to <c>true</c> force will get the XML regardless of when last update occured.</param>
		public void GetXMLFromServer(bool force)
		{
			// load the cached xml to hold us over (especially important for UnityEditor).


            LoadXmlFromCache();
			
			// only update if the minute threshold has passed
			if(force || RequiresXmlUpdate() && HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty)
			{
				// && binds tighter than ||, so force starts the download even when the platform
				// link is empty; DownloadXML then refuses the bare "/true" URL it is given.
				StartCoroutine(DownloadXmlFromServer());
			}
		}

        public void Create()
        {
            // Forces a download; the cached XML is still loaded and parsed first, inside
            // GetXMLFromServer.
            GetXMLFromServer(true);
        }

        /// <summary>
        /// Also sets cachePath and xmlCacheFilePath, which the download code later uses to write
        /// files, so this has to run before DownloadXML. GetXMLFromServer always calls it first.
        /// </summary>
        private void LoadXmlFromCache()
		{
            if (cachePath == null)
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            
            xmlCacheFilePath = Path.Combine(cachePath, "advertCache.xml");
			
			if(File.Exists(xmlCacheFilePath))
			{
				m_XmlSrc = File.ReadAllText(xmlCacheFilePath);
			}
			
			
			// A missing file leaves m_XmlSrc as it was, so on the first run this returns before
			// any parsing or events.
			if(m_XmlSrc == string.Empty)
			{
				
				Debug.Log("AVHouseAdManager: XML Cache Not Found.");
				return;
			}
			
			ParseXmlFile();
			
			// raise the event
			AdvertDataUpdated();

            if (cachePath == null)
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");

            // XML with no advert in it leaves the list null.
            for (int i = 0; m_AdvertList != null && i < m_AdvertList.Count; i++ )
			{
				AVHouseAd advert = m_AdvertList[i];

                

                // The cache file name joins slot id and update time, so a new update time gives a
                // new file. For example, slot "menu" with update time 12 gives "menu12.png".
                string name = advert.slotId + advert.updateTime + ".png";
				string path = string.Empty;
				path = GetImageCachePath(name);
				
				// try loading the image from the cache first.
				advert.image = GetLocalImage(path);
				
				// Raised for every advert, including those whose image is still null.
				AdvertImageDownloaded(advert.slotId);
				
			}
		}
		
		/// <summary>
		/// Returns true when no update time has been stored yet; otherwise it compares the minutes
		/// since that time with MINUTES_BEFORE_XML_REFRESH. For example, 45 minutes ago gives false
		/// and 75 minutes gives true.
		/// </summary>
		private bool RequiresXmlUpdate()
		{
			string lastTime = PlayerPrefs.GetString("TimeOfLastAdvertUpdate");
			
			if(lastTime == string.Empty)
				return true;
			
			if(m_XmlSrc == null)
				return true;
			
			// The value was written by DownloadXML with DateTime.Now.ToString() and is read back
			// here with DateTime.Parse.
			DateTime lastAdvertTime = DateTime.Parse(lastTime);
			
			double timeSince = (DateTime.Now - lastAdvertTime).TotalMinutes;
			
			if(timeSince < MINUTES_BEFORE_XML_REFRESH)
			{
				return false;
			}
			
			return true;
		}
		
		
		/// <summary>
		/// Runs every frame and starts a download only when no XML or image download is in flight.
		/// </summary>
		void Update()
		{
			if(!m_IsDownloadingNewXML && !m_IsDownloadingImage && m_AdvertList != null)
			{
				// sanity check: only open the next slot to download if there's not "in-flight" downloads
				for(int i = 0; i < m_AdvertList.Count; i++)
				{
					// Inactive adverts are skipped, and DownloadImageToAdvert marks an advert
					// inactive after a failed download, so a failing image is not requested again
					// on every frame.
					if(m_AdvertList[i].active && m_AdvertList[i].image == null)
					{
						// only want one at a time
						StartCoroutine(DownloadImageForAdvert(m_AdvertList[i]));
						break;
					}
				}
			}
		}

        public Action OnAdsFetched;

        /// <summary>
        /// Goes through the memoized slot for this name, then asks it for its next advert.
        /// </summary>
        public AVHouseAd GetAdFromSlot(string slot)
        {
            return GetAdsWithSlotID(slot).GetNextAdvert();
        }

        /// <summary>
        /// Built lazily by GetAdsWithSlotID, and emptied after each XML download so that slots are
        /// rebuilt from the new advert list.
        /// </summary>
        List<AVHouseAdSlot> m_AdSlots;

        /// <summary>
        /// Slots are built once and memoized by name.
        /// </summary>
        private AVHouseAdSlot GetAdsWithSlotID(string slot)
        {
            // This new slot is thrown away when a cached slot with the same name is found in the
            // loop below.
            AVHouseAdSlot slotToReturn = new AVHouseAdSlot();
            slotToReturn.Name = slot;

            if (m_AdSlots != null)
            {
                foreach (AVHouseAdSlot existingSlot in m_AdSlots)
                {
                    if (existingSlot.Name == slot)
                    {
                        return existingSlot;
                    }
                }

                if (m_AdvertList != null)
                {
                    foreach (AVHouseAd advert in m_AdvertList)
                    {
                        // Matching is by substring: slot "Menu" also matches ids such as
                        // "MainMenu".
                        if (advert.slotId.Contains(slot))
                        {
                            // Compared without case. A name that contains "fallback" takes every
                            // substring match. Any other name takes only adverts whose id lacks
                            // "fallback", so "Menu" skips "MenuFallBack" while "MenuFallBack"
                            // still gets it.
                            if (slot.ToLower().Contains("FallBack".ToLower()) || (!advert.slotId.ToLower().Contains("FallBack".ToLower()) && !slot.ToLower().Contains("FallBack".ToLower())))
                            {
                                if (advert.defaultAd)
                                {
                                    // If several default adverts match, the last one in the list
                                    // becomes the slot's default.
                                    slotToReturn.DefaultAdvert = advert;
                                }
                                else
                                {
                                    slotToReturn.AddAdvert(advert);
                                }
                            }
                        }
                    }
                }

                // The slot's Reverse is applied once, before the slot is cached, so later calls
                // get the same slot object back.
                slotToReturn.Reverse();
                m_AdSlots.Add(slotToReturn);
            }
            else
            {
                m_AdSlots = new List<AVHouseAdSlot>();
                // On the first call the list does not exist yet; it is created and the call is
                // repeated, so the branch above builds and caches the slot.
                return GetAdsWithSlotID(slot);
            }

            return slotToReturn;
        }

        public AVHouseAd GetAdvertAtSlot(string slot)
        {
            return GetAdvertAtSlot(slot, false);
        }
		
		
		/// <summary>
		/// Returns the first advert whose id contains slot. If that advert has no image and
		/// allowNullImage is false, it returns null without looking at later matches.
		/// </summary>
		public AVHouseAd GetAdvertAtSlot(string slot, bool allowNullImage)
		{
			if(m_AdvertList != null)
			{
				foreach(AVHouseAd advert in m_AdvertList)
				{
					if(advert.slotId.Contains(slot))
					{
						if(!allowNullImage && advert.image == null)
						{
							Debug.Log("AVHouseAdManager: AVHouseAd slot found for id '" + slot + "' but no image has downloaded yet.");
							return null;
						}
						
						return advert;
					}
				}
		
				Debug.Log("AVHouseManager: Failed to find a matching AVHouseAd slot for Id '" + slot + "'.");
			}
			
			return null;
		}
		
		/// <summary>
		/// Checks again that no image download is running and that the advert is active and still
		/// missing an image, since the coroutine may start after the state has changed.
		/// </summary>
		private IEnumerator DownloadImageForAdvert(AVHouseAd advert)
		{
			if(m_IsDownloadingImage || !advert.active || advert.image != null)
				yield break;
			
			m_IsDownloadingImage = true;

            string name = advert.slotId + advert.updateTime + ".png";
			string path = string.Empty;
      
            if (cachePath == null)
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            
            // GetImageCachePath gives null when the name escapes the cache folder.
            // File.Exists(null) returns false, so the cache lookup misses and the download below
            // skips saving.
            path = GetImageCachePath(name);
					
			// attempt getting the image from the cache first 
			advert.image = GetLocalImage(path);
			
			if(advert.image == null)
			{
				// couldn't find it in the cache, so download it from the server instead
				yield return StartCoroutine(DownloadImageToAdvert(advert, path));
			}
			
			// Cleared only after the nested download finishes, so Update waits for it.
			m_IsDownloadingImage = false;
		}
		
		/// <summary>
		/// Both paths are made absolute, and the base gets a trailing separator so the prefix test
		/// cannot match a sibling such as "HouseAdsOld". A name containing ".." that resolves
		/// outside the folder gives null.
		/// </summary>
		private string GetImageCachePath(string name)
		{
			string basePath = Path.GetFullPath(cachePath);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				basePath += Path.DirectorySeparatorChar;

			string path = Path.GetFullPath(Path.Combine(cachePath, name));
			if (!path.StartsWith(basePath, StringComparison.Ordinal))
			{
				Debug.LogError("AVHouseAdManager: image cache path outside cache folder for '" + name + "'.");
				return null;
			}

			return path;
		}
		
		private Texture2D GetLocalImage(string path)
		{
			// attempt to find the image in cache
			if( File.Exists(path) )
			{
				byte[] bytes = File.ReadAllBytes(path);
				
				// Starts as a 1x1 texture that LoadImage resizes to the decoded image.
				Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
				texture.LoadImage(bytes);
				
				// Images of 20 pixels or less on a side count as a failed load and give null, so
				// the advert is downloaded again.
				if(texture != null && texture.width > 20 && texture.height > 20)
				{
					return texture;
				}
				else
				{
					Debug.LogError("AVHouseAdManager.GetLocalImage() - Error loading image: " + path);
				}
			}
			
			return null;
		}
		
		private IEnumerator DownloadImageToAdvert(AVHouseAd advert, string savePath)
		{
			// Uses the legacy WWW request; yielding it suspends the coroutine until the request
			// completes.
			WWW imageDownload = new WWW(advert.imageURL);
			
			yield return imageDownload;
			
			if (!string.IsNullOrEmpty(imageDownload.error))
			{
				Debug.LogError("Image Download error: " + imageDownload.error);
				// Inactive, so Update does not start the same failing download again.
				advert.active = false;
			}
			else
			{
				Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
				imageDownload.LoadImageIntoTexture(texture);
				
				advert.image = texture;
				
				// Makes sure the cache folder exists before the PNG is written; cachePath was set
				// earlier by LoadXmlFromCache or DownloadImageForAdvert.
				Directory.CreateDirectory(cachePath);
				
				if (savePath != null)
				{
					FileStream fs = new FileStream(savePath, FileMode.Create);
					BinaryWriter writer = new BinaryWriter(fs);
					
					// The texture is encoded to PNG again, so the file holds PNG data whatever
					// format was downloaded.
					writer.Write(advert.image.EncodeToPNG());
					
					writer.Close();
					fs.Close();
				}
				
				AdvertImageDownloaded(advert.slotId);
			}
			
			imageDownload.Dispose();
			imageDownload = null;
			
			// Runs after every request, whether it succeeded or failed.
			System.GC.Collect();
		}
		
		/// <summary>
		/// Gives up at once if another XML download is running. Otherwise it waits 2 seconds,
		/// downloads, parses and resets the slot cache, then clears the flag and calls
		/// OnAdsFetched.
		/// </summary>
		private IEnumerator DownloadXmlFromServer()
		{
			if(m_IsDownloadingNewXML)
			{
				yield break;	
			}
			
			m_IsDownloadingNewXML = true;
			
			// give the app a little time to fire up
            yield return new WaitForSeconds(2f);

            Debug.Log("HouseAdUrls.GetUrlForCurrentPlatform() = " + HouseAdUrls.GetUrlForCurrentPlatform());
            yield return StartCoroutine(DownloadXML(HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));

            Debug.Log("XML = " + m_XmlSrc);
            // If the download fails, m_XmlSrc still holds the text loaded from cache, so that text
            // is parsed again.
            if (m_XmlSrc != string.Empty)
			{
				ParseXmlFile();
			}
			else
			{
				Debug.LogError("Advert XML source was empty! From link: " + HouseAdUrls.GetUrlForCurrentPlatform() + "/true");
			}

            if (m_AdSlots != null)
            {
                // Cached slots hold adverts from the old list, so they are dropped here and
                // rebuilt on the next GetAdsWithSlotID.
                m_AdSlots.Clear();
            }
            else
            {
                m_AdSlots = new List<AVHouseAdSlot>();
            }

            m_IsDownloadingNewXML = false;

            if (OnAdsFetched != null)
                OnAdsFetched();
        }
		
		/// <summary>
		/// Merges each "ad" element into m_AdvertList by slot id. Adverts missing from the new XML
		/// stay in the list, and other elements are ignored.
		/// </summary>
		private void ParseXmlFile()
		{
			StringReader stringReader = new StringReader (m_XmlSrc);
			XmlReader reader = XmlReader.Create(stringReader);
			
			while (reader.Read())
			{
				// We are checking to make sure it's a node of type element.
				if (reader.NodeType == XmlNodeType.Element)
				{
					if(reader.Name == "ad")
					{
						AVHouseAd newAd = GetAdFromCurrentNode(reader);
					
						// check to see if it's an update or new
						bool updated = false;
						
						if(m_AdvertList == null)
						{
							m_AdvertList = new List<AVHouseAd>();
						}
						
						for(int i = 0; i < m_AdvertList.Count; i++ )
						{
							// we'll assume the same id is a matching advert
							if(m_AdvertList[i].slotId == newAd.slotId)
							{
								updated = true;
								
								// ..but only replace if it's not the same
								if(m_AdvertList[i].updateTime != newAd.updateTime)
								{
									m_AdvertList[i] = newAd;
									// Setting i to Count ends the loop after a replacement.
									i = m_AdvertList.Count;
								}
							}
						}
						
						// if we didn't find a match, it means it's a new one.
						if(!updated)
						{
							m_AdvertList.Add(newAd);
						}
					}
				
				}
			}
		}
		
		
		private AVHouseAd GetAdFromCurrentNode(XmlReader reader)
		{
			AVHouseAd ad = new AVHouseAd();
			
			string attribute;
			
			attribute = reader.GetAttribute("updatetime");
			
			if(!string.IsNullOrEmpty(attribute))
			{
				// int.Parse throws on text that is not a whole number, which stops the whole
				// parse.
				ad.updateTime = int.Parse(attribute);
			}
			
			ad.slotId = reader.GetAttribute("slotid");
			ad.adURL = reader.GetAttribute("adurl");
			ad.imageURL = reader.GetAttribute("imgurl");
			
			attribute = reader.GetAttribute("hd");
			
			// Only the exact text "true" sets HD; other values leave it at its default.
			if(attribute == "true")
				ad.HD = true;
			
			attribute = reader.GetAttribute("x");
			
			if(!string.IsNullOrEmpty(attribute))
				ad.x = float.Parse(attribute);
			
			attribute = reader.GetAttribute("y");
			
			if(!string.IsNullOrEmpty(attribute))
				ad.y = float.Parse(attribute);
			
			attribute = reader.GetAttribute("active");
			
			// Only "1" activates an advert; a missing or other value leaves it inactive, so Update
			// never downloads its image.
			if(attribute == "1")
				ad.active = true;
						
			return ad;
		}
		
		private IEnumerator DownloadXML(string xmlURL)
		{
			// A bare "/true" means the platform link was empty, so no request is made.
			if(xmlURL != string.Empty && xmlURL != "/true")
			{
				WWW xmlDownload = new WWW(xmlURL);
				
				yield return xmlDownload;
				
				if (!string.IsNullOrEmpty(xmlDownload.error))
				{
					Debug.LogError("Xml Download Error(" + xmlURL + "): " + xmlDownload.error);
				}
				else
				{
					// The response bytes are decoded as UTF-8 and replace m_XmlSrc only when the
					// request succeeded.
					m_XmlSrc = Encoding.UTF8.GetString(xmlDownload.bytes, 0, xmlDownload.bytes.Length);
                    
					// update the last checked time
					PlayerPrefs.SetString("TimeOfLastAdvertUpdate", DateTime.Now.ToString());
					// The timestamp is saved to PlayerPrefs, and RequiresXmlUpdate reads it to
					// throttle later downloads.
					PlayerPrefs.Save();
					
					Debug.Log("AVHouseAdManager xml = " + m_XmlSrc);
					
					PlayerPrefs.SetString("HOUSEADXML", m_XmlSrc);
					
					Directory.CreateDirectory(cachePath);
					// Overwrites the cache file that LoadXmlFromCache reads on the next start.
					File.WriteAllText(xmlCacheFilePath, m_XmlSrc);
					
					AdvertDataUpdated();
				}
			}
			else
			{
				Debug.LogError("AVHouseAdManager: Xml download string was empty");
			}
		}

        string cachePath;
        string xmlCacheFilePath;
	}

	/// <summary>
	/// Creates, names and keeps the manager once. The getter does not call Create, so no ad data is
	/// loaded until Create or GetXMLFromServer is called.
	/// </summary>
	public static AVHouseAdManager HouseAdInstance
	{
		get
		{
			if (m_HouseAdInstance == null)
			{
                m_HouseAdInstance = new GameObject ().AddComponent<AVHouseAdManager> ();

                m_HouseAdInstance.gameObject.name = "AVHouseAdManager";

                GameObject.DontDestroyOnLoad (m_HouseAdInstance.gameObject);
			}

            return m_HouseAdInstance;
		}
	}
		
	#endregion AVHouseAds
	
	#region NativeMangers

	private static NativeManager nativeInstance;

    /// <summary>
    /// Base notification and store API whose methods do nothing; NativeManagerAndroid overrides all
    /// of them except RequestNotificationPermission.
    /// </summary>
    public class NativeManager : MonoBehaviour
    {
        public virtual void RequestNotificationPermission()
        {
            
        }

        public virtual void CancelNotifications()
        {
            
        }

        public virtual void SetNotification(DateTime when, string title, string contents)
        {
            
        }

        public virtual void OpenStoreToApp(string app)
        {
        
        }
        public virtual void OpenStoreToRate()
        {
           
        }

    }

    /// <summary>
    /// Adds nothing, so every call on it runs the empty base methods.
    /// </summary>
    public class NativeManagerIOS : NativeManager
    {
        
    }

    public class NativeManagerAndroid : NativeManager
	{
		AndroidJavaObject nativeManager;
		
		void Awake()
		{
			// load the service instance
			Debug.Log ("AV game services awake");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass javaClass = new AndroidJavaClass("com.torriro.unityplugins.notifications.NotificationManager");
			nativeManager = javaClass.CallStatic<AndroidJavaObject>("getInstance", jo);
		}

        public override void CancelNotifications()
        {
            nativeManager.Call("clearNotifications");
        }

        public override void SetNotification(DateTime when, string title, string contents)
        {
            
            Debug.Log("Start Notification code");
            // Schedules only when the time is more than one minute from now; nearer or past times
            // are dropped without a call.
            if (when.CompareTo (System.DateTime.Now.AddMinutes (1)) > 0) {
                Debug.Log("Call Native Notification code"); 
                // The time goes to Java as whole seconds since the Unix epoch in decimal text; for
                // example, one day after the epoch gives "86400".
                nativeManager.Call("startNotification", string.Empty + (int)GetTime(when), title, contents, 0);
            }
        }

        double GetTime(DateTime when)
        {
            // DateTime subtraction ignores Kind, so the value is used as given, with no time-zone
            // conversion.
            TimeSpan t = when - new DateTime(1970, 1, 1, 0, 0, 0);
            return t.TotalSeconds;
        }

        public override void OpenStoreToRate()
        {
            nativeManager.Call("openStoreToRate");
        }

        public override void OpenStoreToApp(string appLink)
        {
            nativeManager.Call("openStoreToApp",appLink);
        }
    }
	
	public static NativeManager NativeInstance
	{
		get
		{
			if (nativeInstance == null)
			{
                // The Android manager is created once and reused.
                nativeInstance = new GameObject ().AddComponent<NativeManagerAndroid> ();
			
                nativeInstance.gameObject.name = "AVNativeManager";
			
                // keep the android service between scene switches
                GameObject.DontDestroyOnLoad (nativeInstance.gameObject);
			}

            return nativeInstance;
		}
	}
	
	#endregion NativeMangers

	#region UnityAds

	private static UnityAdsManager unityAdsInstance;
	
	public class UnityAdsManager : MonoBehaviour
	{
		
		public void Create ()
		{
            SetVideoKey(PluginInterface.GetKey("UnityAds/AndroidKey"));
        }
		
		/// <summary>
		/// Passes the key straight to Advertisement.Initialize.
		/// </summary>
		protected void SetVideoKey (string key)
		{
            UnityEngine.Advertisements.Advertisement.Initialize(key);

        }
		
		/// <summary>
		/// videoId is stored for the callbacks, but readiness and playback always use the
		/// "rewardedVideo" placement.
		/// </summary>
		public void ShowVideo (string videoId)
		{
            Debug.Log("AV show video");

            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
            options.resultCallback = VideoComplete;
            // Stored before showing because VideoComplete receives only the result and reports it
            // with this zone.
            m_lastZone = videoId;

            if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
            {
                Debug.Log("AV show video started");
                // OnVideoShown fires before Show is called.
                VideoShown(videoId);
                UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
            }else{

				NoAdAvailable (videoId);
			}

                       
        }
			
		/// <summary>
		/// Ignores videoId and reports whether the "rewardedVideo" placement is ready.
		/// </summary>
		public bool VideoAvailable (string videoId)
		{
            return UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo");
           
        }

        protected string m_lastZone = string.Empty;

        public Action<string> OnVideoWatched;
        public Action OnVideoShown;
        public Action OnVideoDismissed;
        public Action<string> NoVideoAvailable;

        /// <summary>
        /// Always reports a dismissal first. Only a Finished result calls OnVideoWatched, with the
        /// zone saved in ShowVideo; Failed and Skipped are only logged.
        /// </summary>
        public void VideoComplete(UnityEngine.Advertisements.ShowResult result)
        {
            VideoDismissed(m_lastZone);
            if(result == UnityEngine.Advertisements.ShowResult.Failed)
            {
                Debug.Log("Ad Failed");
            }else if(result == UnityEngine.Advertisements.ShowResult.Skipped)
            {
                Debug.Log("Ad Skipped");
            }else if(result == UnityEngine.Advertisements.ShowResult.Finished)
            {
                if (OnVideoWatched != null)
                {
                    Debug.Log("Ad Finished");
                    OnVideoWatched(m_lastZone);
                }
            }
        }

        public void NoAdAvailable(string param)
        {
            if (NoVideoAvailable != null)
            {

                // Sends m_lastZone rather than param; ShowVideo sets both to the same id just
                // before calling this.
                NoVideoAvailable(m_lastZone);
            }
        }

        public void VideoShown(string param)
        {
            if (OnVideoShown != null)
            {
                OnVideoShown();
            }
        }
			   
		public void VideoDismissed (string param)
		{
			if(OnVideoDismissed != null) 
			{
                OnVideoDismissed();
            }
		}
			
	}

	public static UnityAdsManager UnityAdsInstance
	{
		get
		{
			if (unityAdsInstance == null)
			{
                unityAdsInstance = new GameObject ().AddComponent<UnityAdsManager> ();
			}

            unityAdsInstance.gameObject.name = "AVUnityManager";

            GameObject.DontDestroyOnLoad (unityAdsInstance.gameObject);
			
            // Create runs on every read of this property, so Advertisement.Initialize is called
            // with the key each time.
            unityAdsInstance.Create();
            return unityAdsInstance;
		}
	}
	
	#endregion UnityAds


    /// <summary>
    /// Parsed Keys JSON, loaded lazily by LoadKeys on the first GetKey or GetArray call.
    /// </summary>
    private static JToken mKeys;

    /// <summary>
    /// Splits the path on '/' and indexes one level per part, then returns the final token as a
    /// string. For example, "AdMob/AndroidBannerKey" reads mKeys["AdMob"]["AndroidBannerKey"].
    /// </summary>
    public static string GetKey(string path)
    {
        if(mKeys == null)
        {
            LoadKeys();
        }

        string[] bits = path.Split('/');
        JToken token = mKeys;

        for (int i = 0; i < bits.Length; i++)
        {
            token = token[bits[i]];
        }

        return token.Value<string>();
    }

    /// <summary>
    /// Walks the path the same way as GetKey, logs each token on the way, and casts the final token
    /// to JArray.
    /// </summary>
    public static JArray GetArray(string path)
    {
        if (mKeys == null)
        {
            LoadKeys();
        }

        string[] bits = path.Split('/');
        JToken token = mKeys;

        for (int i = 0; i < bits.Length; i++)
        {
            token = token[bits[i]];
            Debug.Log(token);
        }
        
        return (JArray)token;
    }

    public static string GetPackageName()
    {
        return GetKey("BaseLibrary/AndroidPackage");
    }

    static void LoadKeys()
    {
        // Expects a TextAsset named "Keys" in a Resources folder; the cast and ta.text fail if
        // none is found.
        TextAsset ta = (TextAsset)Resources.Load("Keys", typeof(TextAsset));
        string json = ta.text;

        mKeys = JToken.Parse(json);
        Debug.Log(mKeys);
    }

    /// <summary>
    /// Created on the first read of Instance and reused after that.
    /// </summary>
    static PluginInterface instance = null;

    public static PluginInterfaceAndroid Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PluginInterfaceAndroid();
            }

            // The stored object is always the PluginInterfaceAndroid made above, so the as cast
            // returns that object.
            return instance as PluginInterfaceAndroid;
        }
    }
}
