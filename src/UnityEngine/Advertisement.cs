using UnityEngine;

namespace UnityEngine
{
	namespace Advertisements
	{

		/// <summary>
		/// Global API for Unity Ads SDK.
		/// </summary>
		public static class Advertisement
		{

			/// <summary>
			/// Returns true if the API is supported on the current platform.
			/// </summary>

			public static bool isSupported {
				get {
					// The editor, iOS and Android report true; every other platform reports false.
					return Application.isEditor || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
				}
			}

			/// <summary>
			/// Initializes the SDK with the given app ID from your account.
			/// </summary>
			/// <param name="appId">The app ID corresponding to the current game.</param>
			public static void Initialize (string appId)
			{
				// Each member forwards to the Engine singleton, and this class keeps no state of
				// its own.
				Engine.Instance.Initialize (appId);
			}
			
			/// <summary>
			/// Returns true if the SDK is initialized correctly and can now serve ads.
			/// </summary>
			public static bool isInitialized {
				get {
					return Engine.Instance.isInitialized;
				}
			}

            /// <summary>
            /// Opens an ad view and tries to display an advertisement.
            /// </summary>
            public static void Show(string zoneId = null, ShowOptions options = null) {
                // A null zone and null options are passed to Engine unchanged.
                Engine.Instance.Show(zoneId, options);
            }

			/// <summary>
			/// Allow the SDK to precache advertising content to decrease loading time.
			/// </summary>
			public static bool allowPrecache {
				get {
					return Engine.Instance.allowPrecache;
				}

				set {
					Engine.Instance.allowPrecache = value;
				}
			}

            public static bool isReady(string zoneId = null) {
                return Engine.Instance.isReady(zoneId);
            }

            public static bool isShowing {
                get {
                    // This property calls a method on Engine every time it is read.
                    return Engine.Instance.isShowing();
                }
            }

		}
	} // namespace Advertisements
} // namespace UnityEngine
