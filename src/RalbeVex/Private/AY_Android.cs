/*
 * Bridges Unity code to Android Java APIs through JNI wrappers: dialogs and toasts, native sound
 * playback, mail and share intents, device and locale queries, the storage path and the clipboard.
 * Most methods first check that they are not running in the macOS or Windows editor, and otherwise
 * do nothing or return a fixed value. The current activity is fetched once in the static
 * constructor and reused by the methods that start intents or query the device. Java helper
 * classes are created lazily and cached in static fields. Dialog results come back later through
 * AY_DialogHelper, keyed by the id each native call returns.
 */
using UnityEngine;
using System.Collections.Generic;
using RalbeVex.Public;
namespace RalbeVex.Private
{
	public class AY_Android
	{
		/// <summary>
		/// Cached Android activity. It stays null in the macOS and Windows editors, where no Java
		/// runtime is queried, and most methods use it directly without going through
		/// GetCurrentActivity.
		/// </summary>
		private static AndroidJavaObject currentActivity = null;
	    //sound pool resource
	    private static string nativeAudioClassName = "com.histudiogames.nativeaudio.NativeAudio";
	    /// <summary>
	    /// Created on the first PlaySound or LoadSound call outside the editors, with the activity
	    /// as constructor argument, and reused after that.
	    /// </summary>
	    private static AndroidJavaObject nativeAudioObject = null;
	    /// <summary>
	    /// Maps a sound name to the id LoadSound returned. A failed load (-1) is never stored, so
	    /// the next call for that name tries loading again.
	    /// </summary>
	    public static Dictionary<string, int> soundsDic = new Dictionary<string, int>();
	    
		private static string nativeDialogClassName = "com.unity.nativedialog.NativeDialog";
		/// <summary>
		/// Created on the first dialog or toast call and shared by all of them.
		/// </summary>
		private static AndroidJavaClass nativeDialogClass = null;

		private static string nativeShareClassName = "com.unity.nativeshare.NativeShare";
		/// <summary>
		/// Created on the first share call and shared by all share methods.
		/// </summary>
		private static AndroidJavaClass nativeShareClass = null;

        private static string AdSizeClassName = "com.google.android.gms.ads.AdSize";
        private static string nativeInfoClassName = "com.unity.nativeinfo.NativeInfo";
		/// <summary>
		/// Runs once before the class is first used, reading UnityPlayer.currentActivity outside
		/// the editors so later calls can use currentActivity without fetching it.
		/// </summary>
		static AY_Android ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}

		/// <summary>
		/// Returns the cached activity and re-reads it from UnityPlayer only when it is still null
		/// outside the editors; in the editors it returns null.
		/// </summary>
		public static AndroidJavaObject GetCurrentActivity ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor &&
				currentActivity == null) {
				var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			}
			return currentActivity;
		}

		public static bool MoveTaskToBack ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				// Calls Activity.moveTaskToBack(true), which sends the whole task to the
				// background and reports whether that happened; the editors always get false.
				return currentActivity.Call<bool> ("moveTaskToBack", true);
			}
			return false;
		}

        public static int GetSmartBannerHeightPixel()
        {
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
                // Reads the static AdSize.SMART_BANNER constant and asks it for its height in
                // pixels for the current activity; -1 marks the editor case.
                var adSizeClass = new AndroidJavaClass(AdSizeClassName);
                AndroidJavaObject smartBannerObj = adSizeClass.GetStatic<AndroidJavaObject>("SMART_BANNER");
                return smartBannerObj.Call<int>("getHeightInPixels", currentActivity);
            }
            return -1;
        }

		/// <summary>
		/// Shows a three-button native dialog and maps the status code reported later to one of the
		/// three actions. Null actions are skipped, and a code that matches no ModalResult button
		/// does nothing.
		/// </summary>
		public static void OpenAlertDialog (string title, string message, string okLabel, string cancelLabel, string neutralLabel, System.Action actionOK, System.Action actionCancel, System.Action actionNeutral)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				// The native call returns an id for this dialog, and the handler below is
				// registered under its string form so the result for this dialog reaches these
				// actions.
				int callbackId = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", title, message, okLabel, cancelLabel, neutralLabel, AY_DialogHelper.unityReceiver);

				AY_DialogHelper.AddAction (callbackId.ToString (), (int statusCode) => {
					if (statusCode == (int)ModalResult.BTN_CANCEL) {
						if (actionCancel != null) {
							actionCancel ();
						}
					} else if (statusCode == (int)ModalResult.BTN_OK) {
						if (actionOK != null) {
							actionOK ();
						}
					} else if (statusCode == (int)ModalResult.BTN_NEUTRAL) {
						if (actionNeutral != null) {
							actionNeutral ();
						}
					}
				});
			}
		}

		/// <summary>
		/// Two-button variant: only the BTN_OK and BTN_CANCEL codes run an action, and a neutral or
		/// unknown code is ignored.
		/// </summary>
		public static void OpenAlertDialog (string title, string message, string okLabel, string cancelLabel, System.Action actionOK, System.Action actionCancel)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				int callbackId = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", title, message, okLabel, cancelLabel, AY_DialogHelper.unityReceiver);


				AY_DialogHelper.AddAction (callbackId.ToString (), (int statusCode) => {
					if (statusCode == (int)ModalResult.BTN_CANCEL) {
						if (actionCancel != null) {
							actionCancel ();
						}
					} else if (statusCode == (int)ModalResult.BTN_OK) {
						if (actionOK != null) {
							actionOK ();
						}
					} 
				});
			}
		}

		/// <summary>
		/// One-button variant: any status code reported for the dialog runs actionCancel, whatever
		/// button it names. The share methods use it to tell the user an app is missing.
		/// </summary>
		public static void OpenAlertDialog (string title, string message, string cancelLabel, System.Action actionCancel)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				int callbackId = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", title, message, cancelLabel, AY_DialogHelper.unityReceiver);
				AY_DialogHelper.AddAction (callbackId.ToString (), (int statusCode) => {
					if (actionCancel != null) {
						actionCancel ();
					}
				});
			}
		}

		public static void ShowToastText (string message)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				// Passes the text to the native helper's ShowToastText; nothing happens in the
				// editors.
				nativeDialogClass.CallStatic ("ShowToastText", message);
			}
		}

	    /// <summary>
	    /// The first call for a name only loads the sound and stores its id, without playing it,
	    /// and later calls play it by that id. Example: PlaySound("click") first loads
	    /// Resources/click.mp3 and gets, say, id 3; the second PlaySound("click") plays id 3.
	    /// </summary>
	    public static void PlaySound(string soundName)
	    {
	        // In the editors nativeAudioObject stays null, so the method logs and returns without
	        // touching soundsDic.
	        if (nativeAudioObject == null)
	        {
	            if (Application.platform != RuntimePlatform.OSXEditor && 
	                Application.platform != RuntimePlatform.WindowsEditor) {
	                nativeAudioObject = new AndroidJavaObject(nativeAudioClassName, currentActivity);
	            }
	            else
	            {
	                Debug.Log("PlaySound would not play sound in editor");
	            }
	        }

	        if (nativeAudioObject != null) {
	            if (!soundsDic.ContainsKey(soundName)) {
	                int soundID = LoadSound(soundName);
	                if (soundID != -1) {
	                    soundsDic.Add(soundName, soundID);
	                }
	            } else {
	                nativeAudioObject.Call("PlaySound", soundsDic[soundName]);
	            }
	        }
	    }

	    /// <summary>
	    /// Builds the path Resources/&lt;name&gt;.mp3, asks the native object to load it and
	    /// returns the id it gives back. It creates the native object itself if it is called first,
	    /// and returns -1 in the editors.
	    /// </summary>
	    private static int LoadSound(string soundName)
	    {
	        if (nativeAudioObject == null) {
	            if (Application.platform != RuntimePlatform.OSXEditor &&
                    Application.platform != RuntimePlatform.WindowsEditor) {
	                nativeAudioObject = new AndroidJavaObject(nativeAudioClassName, currentActivity);
	            }
                else
                {
                    Debug.Log("LoadSound would not load sound in editor");
                }
	        }

	        if (nativeAudioObject != null) {
	            string format = "Resources/{0}.mp3";
	            return nativeAudioObject.Call<int>("LoadSound", string.Format(format, soundName));
	        }
	        return -1;
	    }

		/// <summary>
		/// Opens a chooser for an ACTION_SEND intent of type message/rfc822, which limits the
		/// targets to apps that handle mail.
		/// </summary>
		public static void NativeMail (string[] to, string subject, string body)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				// Implicit intent
				AndroidJavaClass intent = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");

				intentObject.Call<AndroidJavaObject> ("setAction", intent.GetStatic<string> ("ACTION_SEND"));
				intentObject.Call<AndroidJavaObject> ("setType", "message/rfc822");

				// Recipients, subject and body are added only when present, so null or empty
				// arguments leave the matching field blank in the mail app.
				if (to != null && to.Length >= 1) {
					intentObject.Call<AndroidJavaObject> ("putExtra", intent.GetStatic<string> ("EXTRA_EMAIL"), to);
				}

				if (!string.IsNullOrEmpty (subject)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", intent.GetStatic<string> ("EXTRA_SUBJECT"), subject);												   			
				}

				if (!string.IsNullOrEmpty (body)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", intent.GetStatic<string> ("EXTRA_TEXT"), body);
				}

				// Wrapping the intent in a chooser titled Send Mail lets the user pick the app
				// each time, and the chooser is started from the cached activity.
				AndroidJavaObject chooser = intent.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Send Mail");
				currentActivity.Call ("startActivity", chooser);
			}
		}

		/// <summary>
		/// Shares through the native helper when the app with the hard-coded package name is
		/// installed, and reports true as soon as the call is handed off, not when sharing ends.
		/// Otherwise a one-button localized dialog is shown and callback gets false when it is
		/// dismissed. In the editors IsAppInstalled is false, so the dialog branch is taken.
		/// </summary>
		public static void ShareWithFacebook (string message, string imagePath, System.Action<bool> callback)
		{
			string packageName = "com.facebook.katana";
			if (IsAppInstalled (packageName)) {
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithFacebook", message, imagePath);
				}
				if (callback != null) {
					callback (true);
				}
			} else {
				OpenAlertDialog (AY_LocalizationForAY.GetText ("fb_account_title"), AY_LocalizationForAY.GetText ("fb_account_msg"), AY_LocalizationForAY.GetText ("btn_ok"),
					 () => {
						if (callback != null) {
							callback (false);
						}
					});
			}
		}

		/// <summary>
		/// Same flow as the method above, with a different package and different localized texts.
		/// </summary>
		public static void ShareWithTwitter (string message, string imagePath, System.Action<bool> callback)
		{
			string packageName = "com.twitter.android";
			if (IsAppInstalled (packageName)) {
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithTwitter", message, imagePath);
				}
				if (callback != null) {
					callback (true);
				}
			} else {
				OpenAlertDialog (AY_LocalizationForAY.GetText ("tw_account_title"), AY_LocalizationForAY.GetText ("tw_account_msg"), AY_LocalizationForAY.GetText ("btn_ok"),
					 () => {
						if (callback != null) {
							callback (false);
						}
					});
			}
		}

        /// <summary>
        /// Hands the subject, text and image path to the native share helper with a chooser title;
        /// the overload below adds a link argument between message and image path.
        /// </summary>
        public static void ShareWithEMail(string subject, string message, string imagePath)
        {
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithEMail", subject, message, imagePath, "Choose to share...");
				}
			}
        }

		public static void ShareWithEMail (string subject, string message, string link, string imagePath)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithEMail", subject, message, link, imagePath, "Choose to share...");
				}
			}
		}

		/// <summary>
		/// Hands the text and image path to the native helper's SMS share, with a chooser title.
		/// </summary>
		public static void ShareWithSMS (string message, string imagePath)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithSMS", message, imagePath, "Choose to share...");
				}
			}
		}

		/// <summary>
		/// Returns the country of the default Java locale, usually an upper-case two-letter code or
		/// an empty string when the locale has none; the editors get a fixed text instead.
		/// </summary>
		public static string GetCountryCode ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor && 
				Application.platform != RuntimePlatform.WindowsEditor) {
				var java_util_Locale = new AndroidJavaClass ("java/util/Locale");
				AndroidJavaObject defaultLocale = java_util_Locale.CallStatic<AndroidJavaObject> ("getDefault");
				return defaultLocale.Call<string> ("getCountry");
			}
			return "Simulate US";
		}

		/// <summary>
		/// Reads the Android id through the native info helper; a null or empty answer, and every
		/// editor call, yields UnKnown.
		/// </summary>
		public static string GetDeviceId ()
		{
			string deviceId = string.Empty;
            if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
                deviceId = nativeInfoClass.CallStatic<string>("GetAndroidID");
			}

			if (string.IsNullOrEmpty (deviceId)) {
				deviceId = "UnKnown";
			}

			return deviceId;
		}

		/// <summary>
		/// Returns the advertising id from the native info helper as given. Unlike GetDeviceId it
		/// has no fallback, so the editors get an empty string.
		/// </summary>
		public static string GetDeviceUuid ()
		{
			string deviceUuid = string.Empty;

			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
                deviceUuid = nativeInfoClass.CallStatic<string>("GetGoogleAdvertiseID");
			}
			return deviceUuid;
		}

		/// <summary>
		/// Asks the native info helper to start the add-account intent; no result is reported back.
		/// </summary>
		public static void GotoAddGoogleAccount ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				nativeInfoClass.CallStatic ("StartAddGoogleAccountIntent");
			}
		}

        /// <summary>
        /// Reads Settings.Secure android_id through the activity's content resolver, hashes it with
        /// AY_File.MD5Encrypt and upper-cases the result; the editors get SIMULATOR.
        /// </summary>
        public static string GetAdmobDeviceId()
        {
            if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
                //need to call inside unity thread. Func call in object thread lack permission to get context.
                AndroidJavaObject cr = currentActivity.Call<AndroidJavaObject>("getContentResolver");
                AndroidJavaClass Secure = new AndroidJavaClass("android.provider.Settings$Secure");
                string android_id = Secure.CallStatic<string>("getString", cr, "android_id");
                return AY_File.MD5Encrypt(android_id).ToUpper();
            }
            return "SIMULATOR";
        }

		/// <summary>
		/// Returns the absolute path of the app's private files directory from the application
		/// context; the editors fall back to Application.persistentDataPath.
		/// </summary>
		public static string GetInternalStoragePath ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
				AndroidJavaObject filesDir = applicationContext.Call<AndroidJavaObject> ("getFilesDir");
				return filesDir.Call<string> ("getAbsolutePath");
			}
			return Application.persistentDataPath;
		}

		/// <summary>
		/// Delegates to the native info helper, creating the class wrapper on each call rather than
		/// caching it.
		/// </summary>
		public static void CopyToClipboard (string message)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass nativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				nativeInfoClass.CallStatic ("CopyToClipboard", message);
			}
		}

		/// <summary>
		/// Starts a chooser for a text/plain ACTION_SEND intent that carries the message as
		/// EXTRA_TEXT; subject becomes the chooser title, not a mail subject.
		/// </summary>
		private static void NativeShare (string[] packageNames, string message, string subject = "Choose to Share")
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				// Implicit intent
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
				
				intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
				intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
				
				if (!string.IsNullOrEmpty (message)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), message);
				}

				if (packageNames != null) {
					for (int i = 0; i < packageNames.Length; i++) {
						intentObject.Call<AndroidJavaObject> ("setPackage", packageNames [i]);
					}
				}

				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, subject);
				currentActivity.Call ("startActivity", chooser);
			}
		}

		/// <summary>
		/// Treats a package as installed when the package manager returns a launch intent for it. A
		/// package with no launchable activity therefore counts as not installed, and the editors
		/// always get false.
		/// </summary>
		private static bool IsAppInstalled (string bundleID)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
				AndroidJavaObject launchIntent = null;
                //if the app is installed, no errors. Else, doesn't get past next line
                try
                {
                    launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
                }
                catch
                {
                    // Any exception from the lookup is logged and leaves launchIntent null, so the
                    // method answers false instead of throwing.
                    Debug.Log(bundleID + " is not installed");
                }

				if (launchIntent == null)
					return false;
				return true;
			}
			return false;
		}
	}
}
