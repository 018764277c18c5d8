/*
 * Shows a 3D world map that animates a flight from the previous country's city to the next one
 * when a campaign tier unlocks. Awake gathers the city locator transforms and spawns the departure
 * and destination markers. Start injects dependencies and hides the map. Show loads the map
 * texture once, fits the map to the screen and places the destination marker.
 * StartUnlockTierSequence prepares both markers and hides the campaign screens, and gives the
 * destination marker StartRouteSequence as its callback, which runs DrawRoute. After the flight, a
 * touch fades back to the campaign screen, closes the map and frees its texture.
 */
using System;
using System.Collections;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using JetBrains.Annotations;
using PestelLib.QualitySwitcher;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	[RequireComponent(typeof(Widget3dSpawner))]
	public class CitiesMap : MonoBehaviour
	{
		public event Action EventMapHidden = () => { };

		/// <summary>
		/// IsShown and IsSuspended read this. Hide always resets it to HIDDEN.
		/// </summary>
		enum STATE
		{
			HIDDEN,
			SHOWN,
			SUSPENDED
		}

		[SerializeField] private Transform _root;
		[SerializeField] private Transform _locatorsRoot;
		[SerializeField] private Widget3dSpawner _destinationWidgetSpawner;
		[SerializeField] private Widget3dSpawner _departureWidgetSpawner;
		[SerializeField] private GameObject _route;
		[SerializeField] private Transform _airplane;
		[SerializeField] private string _fromDbg;
		[SerializeField] private string _toDbg;
		/// <summary>
		/// The plane phase lasts distance / _flySpeed seconds. For example, a distance of 3 at
		/// speed 1 gives 3 s of flight and a 0.5 s route draw.
		/// </summary>
		[SerializeField] private float _flySpeed = 1.0f;
		/// <summary>
		/// Maps linear progress (0..1) to the interpolation fraction between departure and
		/// destination, for both the route and the plane.
		/// </summary>
		[SerializeField] private AnimationCurve _flySpeedCurve;
		[SerializeField] private AnimationCurve _planeScaleCurve;
		[SerializeField] private Animation _mapAnimation;

		/// <summary>
		/// Looked up by GameObject name. GetComponentsInChildren also returns _locatorsRoot itself.
		/// </summary>
		private Transform[] _citiesLocators;
		private CityMapMarker _destinationMarker;
		private CityMapMarker _departureMarker;
		private Camera _camera;
		private Transform _bindedCity;
		private Coroutine _routeCoroutine;
		/// <summary>
		/// A non-null value means the map texture is loaded. Close destroys the texture and nulls
		/// this field, so the next Show loads it again.
		/// </summary>
		private Material _mapMaterial;
		private bool _flightEnd;
		[Dependency] private CommandProcessor _commandProcessor;
		[Dependency] private Gui _gui;
		[Dependency] private FadeEffect _fadeEffect;
		[Dependency] private PestelLib.Localization.LocalizationData _localization;
		[Dependency, UsedImplicitly] private PestelLib.SharedLogic.SharedLogicCore _sharedLogic;
		[Dependency] private QualitySettingsManager _qualitySettingsManager;
		[Dependency] private IFencingStats _fencingStats;
		private STATE _state;
		/// <summary>
		/// Becomes true only at the end of DrawRoute. It gates the touch that closes the map.
		/// </summary>
		private bool _isInteractable;

		/// <summary>
		/// Invoked from OnFadeToCampaignComplete after the campaign screen is shown.
		/// </summary>
		public System.Action OnCampaignScreenShown = () => { };

		public bool IsSuspended
		{
			get { return _state == STATE.SUSPENDED; }
		}

		void Awake()
		{
			_citiesLocators = _locatorsRoot.GetComponentsInChildren<Transform>();

			// The handlers are subscribed before ForceSpawn so they run if the spawn raises
			// OnWidgetSpawned, filling in the marker fields.
			_destinationWidgetSpawner.OnWidgetSpawned += OnDestinationMarkerSpawned;
			_departureWidgetSpawner.OnWidgetSpawned += OnDepatrureMarkerSpawned;

			_departureWidgetSpawner.ForceSpawn();
			_destinationWidgetSpawner.ForceSpawn();
		}
		
		/// <summary>
		/// Scales the root so the map's world width spans the middle 90% of the screen (5% to 95%).
		/// For example, a screen span of 9 world units and a map width of 6 gives a factor of 1.5.
		/// The factor multiplies the current scale. _camera must be set through SetCamera first.
		/// </summary>
		void SetScale()
		{
			Vector2 bounds = CalculateHorizontalBounds();
			float halfX = Screen.width * 0.05f;
			float halfXMax = Screen.width * 0.95f;
			Vector3 leftPoint = _camera.ScreenToWorldPoint(new Vector3(halfX, 0, 0));
			Vector3 rightPoint = _camera.ScreenToWorldPoint(new Vector3(halfXMax, 0, 0));
			
			float screenWidthWorld = Mathf.Abs(rightPoint.x - leftPoint.x);
			float mapWidthWorld = Mathf.Abs(bounds.y - bounds.x);
			float scaleFactor = screenWidthWorld / mapWidthWorld;
			_root.localScale = _root.localScale * scaleFactor;
		}

		/// <summary>
		/// Returns the smallest world x in .x and the largest in .y, taken over the four corners of
		/// every mesh's bounds at the centre's z. If no MeshFilter is found, the start values are
		/// returned unchanged.
		/// </summary>
		Vector2 CalculateHorizontalBounds()
		{
			Vector2 minMax = new Vector2(Single.MaxValue, Single.MinValue);
            
			foreach (MeshFilter meshFilter in _mapAnimation.GetComponentsInChildren<MeshFilter>())
			{
				Vector3 meshBoundsCenter = meshFilter.mesh.bounds.center;
				Vector3 meshBoundsSize = meshFilter.mesh.bounds.extents;

				Vector3 meshWorldBoundsTopLeft = new Vector3(meshBoundsCenter.x - meshBoundsSize.x, meshBoundsCenter.y + meshBoundsSize.y, meshBoundsCenter.z);
				Vector3 meshWorldBoundsTopRight = new Vector3(meshBoundsCenter.x + meshBoundsSize.x, meshBoundsCenter.y + meshBoundsSize.y, meshBoundsCenter.z);
				Vector3 meshWorldBoundsBotLeft = new Vector3(meshBoundsCenter.x - meshBoundsSize.x, meshBoundsCenter.y - meshBoundsSize.y, meshBoundsCenter.z);
				Vector3 meshWorldBoundsBotRight = new Vector3(meshBoundsCenter.x + meshBoundsSize.x, meshBoundsCenter.y - meshBoundsSize.y, meshBoundsCenter.z);

				meshWorldBoundsTopLeft = meshFilter.transform.TransformPoint(meshWorldBoundsTopLeft);
				meshWorldBoundsTopRight = meshFilter.transform.TransformPoint(meshWorldBoundsTopRight);
				meshWorldBoundsBotLeft = meshFilter.transform.TransformPoint(meshWorldBoundsBotLeft);
				meshWorldBoundsBotRight = meshFilter.transform.TransformPoint(meshWorldBoundsBotRight);

				if (meshWorldBoundsTopLeft.x < minMax.x)
				{
					minMax.x = meshWorldBoundsTopLeft.x;
				}

				if (meshWorldBoundsTopRight.x < minMax.x)
				{
					minMax.x = meshWorldBoundsTopRight.x;
				}

				if (meshWorldBoundsBotLeft.x < minMax.x)
				{
					minMax.x = meshWorldBoundsBotLeft.x;
				}

				if (meshWorldBoundsBotRight.x < minMax.x)
				{
					minMax.x = meshWorldBoundsBotRight.x;
				}
				
				
				if (meshWorldBoundsTopLeft.x > minMax.y)
				{
					minMax.y = meshWorldBoundsTopLeft.x;
				}

				if (meshWorldBoundsTopRight.x > minMax.y)
				{
					minMax.y = meshWorldBoundsTopRight.x;
				}

				if (meshWorldBoundsBotLeft.x > minMax.y)
				{
					minMax.y = meshWorldBoundsBotLeft.x;
				}

				if (meshWorldBoundsBotRight.x > minMax.y)
				{
					minMax.y = meshWorldBoundsBotRight.x;
				}
			}

			return minMax;
		}

		void Start()
		{
			// Must run before Hide, because Hide uses the injected _fadeEffect.
			ContainerHolder.Container.BuildUp(this);
			Hide();
		}

		public void SetCamera(Camera gridCamera)
		{
			_camera = gridCamera;
		}

		void OnDestroy()
		{
			if (_destinationWidgetSpawner != null)
			{
				_destinationWidgetSpawner.OnWidgetSpawned -= OnDestinationMarkerSpawned;
			}
			if (_departureMarker != null)
			{
				_departureWidgetSpawner.OnWidgetSpawned -= OnDestinationMarkerSpawned;
			}
			// Removes the fade handlers in case the object is destroyed while a fade is pending.
			if (_fadeEffect != null)
			{
				_fadeEffect.OnFadeComplete -= OnFadeToCampaignComplete;
				_fadeEffect.OnFadeComplete -= OnFadeToMainComplete;
			}
		}

		void OnDestinationMarkerSpawned()
		{
			// Unsubscribes itself so the marker is looked up and initialised once.
			_destinationWidgetSpawner.OnWidgetSpawned -= OnDestinationMarkerSpawned;
			_destinationMarker = _destinationWidgetSpawner.Widget.GetComponent<CityMapMarker>();
			InitMarker(_destinationMarker, false);
		}

		void OnDepatrureMarkerSpawned()
		{
			_departureWidgetSpawner.OnWidgetSpawned -= OnDestinationMarkerSpawned;
			_departureMarker = _departureWidgetSpawner.Widget.GetComponent<CityMapMarker>();
			_departureMarker.SetUnlocked();
			InitMarker(_departureMarker, true);
		}

		void InitMarker(CityMapMarker marker, bool isUnlocked)
		{
			marker.Init(_camera, isUnlocked);
			// Markers start inactive. Show and StartUnlockTierSequence turn them on.
			marker.gameObject.SetActive(false);
		}

		public void Show(string geoLocator, CountryDef countryDef)
		{
			// Loads the texture only when none is held. Because it is set on the sharedMaterial,
			// every renderer using that material gets it.
			if (_mapMaterial == null)
			{
				int mapWidth = 1920;
				int mapHeight = 1140;
				var mapTexture = TextureCache.LoadTextureFromCache("Misc", "map", mapWidth, mapHeight, TextureFormat.RGB565);
				
				_mapMaterial = _mapAnimation.GetComponentInChildren<MeshRenderer>().sharedMaterial;
				_mapMaterial.SetTexture("_MainTex", mapTexture);
			}
			
			_state = STATE.SHOWN;
			SetScale();
			_route.SetActive(false);
			_destinationMarker.gameObject.SetActive(true);
			_departureMarker.gameObject.SetActive(false);
			_departureMarker.SetCallback(null);

			// First throws if no city has this country's id.
			string destinationCountryName = _sharedLogic.Defs.Cities.First(x => x.CountryId == countryDef.Id).Name;
			string destinationName = _localization.Get(destinationCountryName);

			Transform destinationLocator = _citiesLocators.FirstOrDefault(x => string.Equals(geoLocator, x.name));

			// If the locator is missing, the error is logged and the marker keeps its previous
			// locator.
			if (destinationLocator == null)
			{
				Debug.LogError("Can't find map locator " + geoLocator);
			}
			else
			{
				_destinationMarker.SetLocator(destinationLocator);
			}

			// Clears hints and callbacks, so a flight can only start after StartUnlockTierSequence
			// sets a new callback.
			_destinationMarker.SetHintShown(false);
			_destinationMarker.SetCallback(null);

			_departureMarker.SetHintShown(false);
			_departureMarker.SetCallback(null);

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Stops any route coroutine, removes the pending fade handlers, sets HIDDEN and raises
		/// EventMapHidden. The airplane is left as it is; HideMarkers deactivates it.
		/// </summary>
		void Hide()
		{
			if (_destinationMarker != null)
			{
				_destinationMarker.gameObject.SetActive(false);
			}
			if (_departureMarker != null)
			{
				_departureMarker.gameObject.SetActive(false);
			}
			if (_route != null)
			{
				_route.gameObject.SetActive(false);
			}
			if (_routeCoroutine != null)
			{
				StopCoroutine(_routeCoroutine);
			}
			gameObject.SetActive(false);
			_fadeEffect.OnFadeComplete -= OnFadeToCampaignComplete;
			_fadeEffect.OnFadeComplete -= OnFadeToMainComplete;
			_state = STATE.HIDDEN;
			EventMapHidden();
		}

		/// <summary>
		/// Hides the map and destroys the loaded map texture, so the next Show loads it again.
		/// </summary>
		public void Close()
		{
			Hide();

			if (_mapMaterial != null)
			{
				var tex = _mapMaterial.GetTexture("_MainTex");
				Destroy(tex);
				_mapMaterial = null;
			}
		}

		public void HideMarkers()
		{
			if (_destinationMarker != null)
			{
				_destinationMarker.gameObject.SetActive(false);
			}
			if (_departureMarker != null)
			{
				_departureMarker.gameObject.SetActive(false);
			}
			if (_route != null)
			{
				_route.gameObject.SetActive(false);
			}
			if (_airplane != null)
			{
				_airplane.gameObject.SetActive(false);
			}
		}

		public bool IsShown()
		{
			return _state == STATE.SHOWN;
		}

		public void Suspend()
		{
			Hide();
			// Assigned after Hide, since Hide sets HIDDEN. EventMapHidden is still raised.
			_state = STATE.SUSPENDED;
		}

		public void BindToCity(Transform city)
		{
			_bindedCity = city;
		}

		public void StartUnlockTierSequence(CountryDef nextCountryDefCity, int level, CountryDef prevCountryDef)
		{
			// On a missing locator this returns before touching either marker or hiding any
			// screen.
			Transform departureLocator = _citiesLocators.FirstOrDefault(x => string.Equals(prevCountryDef.GeoLocator, x.name));
			if (departureLocator == null)
			{
				Debug.LogError("Can't find geo locator for " + prevCountryDef.GeoLocator);
				return;
			}
			string departureCountryName = _sharedLogic.Defs.Cities.First(x => x.CountryId == prevCountryDef.Id).Name;
			string departureName = _localization.Get(departureCountryName);
			_departureMarker.SetInfo(level, departureName);
			_departureMarker.SetLocator(departureLocator);
			_departureMarker.SetUnlocked();
			_departureMarker.gameObject.SetActive(true);

			string destinationCountryName = _sharedLogic.Defs.Cities.First(x => x.CountryId == nextCountryDefCity.Id).Name;
			string destinationName = _localization.Get(destinationCountryName);
			_destinationMarker.SetCallback(StartRouteSequence);
			_destinationMarker.SetLocked();
			_destinationMarker.SetInfo(0, destinationName);

			// Compares against the destination locator set by the preceding Show. The marker
			// further left gets its text flipped, and on a tie that is the departure marker.
			if (_destinationMarker.Locator.position.x < _departureMarker.Locator.position.x)
			{
				_destinationMarker.FlipText();
			}
			else
			{
				_departureMarker.FlipText();
			}
			
			_gui.Hide<CampaignMMXScreen>();
			_gui.Hide<PlayerStatsScreen>();

			// The destination marker now holds StartRouteSequence as its callback, which is what
			// begins the route.
			_destinationMarker.StartFlight();
			_flightEnd = false;
		}

		void StartRouteSequence()
		{
			_routeCoroutine = StartCoroutine(DrawRoute(_departureMarker.Target, _destinationMarker.Target));
		}

		void ShowRoute(string from, string to)
		{
			Transform departure = _citiesLocators.FirstOrDefault(x => string.Equals(from, x.name));
			Transform destination = _citiesLocators.FirstOrDefault(x => string.Equals(to, x.name));

			if (departure == null || destination == null)
			{
				Debug.LogError("Can't build route from " + from + " to " + to);
				return;
			}

			_departureMarker.gameObject.SetActive(true);
			_departureMarker.SetInfo(0, from);
			_departureMarker.SetLocator(departure);

			_routeCoroutine = StartCoroutine(DrawRoute(departure, destination));
		}

		private IEnumerator DrawRoute(Transform from, Transform to)
		{
			_airplane.gameObject.SetActive(true);
			SetAirplanePos(from.position);
			Vector3 targetLook = (from.position - to.position);
			// LookRotation points z from destination to departure. The extra 90° about y turns the
			// route's local x toward the destination, which is the axis the loop below stretches.
			_route.transform.rotation = Quaternion.LookRotation(targetLook.normalized) * Quaternion.Euler(0, 90, 0);
			_airplane.transform.rotation = _route.transform.rotation;
			_airplane.localScale = Vector3.one * _planeScaleCurve.Evaluate(0);
			yield return new WaitForSeconds(0.1f);
			_route.gameObject.SetActive(true);
			float planeInterpolation = 0;
			var routeRenderer = _route.GetComponent<Renderer>();
			float distance = Vector3.Distance(from.position, to.position);
			float time = distance / _flySpeed;
			float routeInterpolation = 0;

			while (routeInterpolation < 1f)
			{
				// The route progresses six times faster than the plane, so it finishes in time / 6
				// seconds.
				routeInterpolation += Time.deltaTime / time * 6;
				float curveValue = _flySpeedCurve.Evaluate(routeInterpolation);
				Vector3 toPos = Vector3.Lerp(from.position, to.position, curveValue);
				Vector3 routeCenter = Vector3.Lerp(from.position, toPos, 0.5f);

				Vector3 routeScale = _route.transform.localScale;
				// Divided by the root's x scale to cancel the scaling SetScale applied, so the
				// route's world length equals the distance drawn so far.
				routeScale.x = Vector3.Distance(from.position, toPos) / _root.localScale.x;

				_route.transform.position = routeCenter;
				_route.transform.localScale = routeScale;

				Vector2 currentScale = routeRenderer.material.GetTextureScale("_Main");
				// Tiling grows with length to keep the texture density fixed. For example, a scale
				// of 0.5 gives a tiling of 50.
				currentScale.x = routeScale.x * 100;
				routeRenderer.material.SetTextureScale("_Main", currentScale);
				yield return null;
			}

			yield return new WaitForSeconds(0.1f);

			// The group volume is saved here so it can be restored after the fade-out below.
			float defaultAirjetSound = MasterAudio.GetGroupVolume("Airjet");
			MasterAudio.PlaySoundAndForget("Airjet");

			while (planeInterpolation < 1f)
			{
				planeInterpolation += Time.deltaTime / time;
				float curveValue = _flySpeedCurve.Evaluate(planeInterpolation);
				Vector3 toPos = Vector3.Lerp(from.position, to.position, curveValue);

				_airplane.localScale = Vector3.one * _planeScaleCurve.Evaluate(planeInterpolation);

				if (planeInterpolation > 0.5f)
				{
					// Fades linearly over the second half of the flight. For example, 0.75 gives
					// 0.5 and 1 gives 0.
					float soundVolume = 1 - (planeInterpolation - 0.5f) / 0.5f;
					MasterAudio.SetGroupVolume("Airjet", soundVolume);
				}

				SetAirplanePos(toPos);
				yield return null;
			}

			MasterAudio.StopAllOfSound("Airjet");
			MasterAudio.SetGroupVolume("Airjet", defaultAirjetSound);

			_destinationMarker.Unlock();

			_gui.Show<IntroScreen>(GuiScreenType.POPUP_3D);

			// Waits for the unlock animation to finish before ending the sequence.
			while (_destinationMarker.IsPlayingAnim())
			{
				yield return null;
			}

			_commandProcessor.ExecuteCommand(new CommandSetTierUnlockSequence
			{
				IsSequenceActive = false
			});

			yield return new WaitForSeconds(0.5f);
			_destinationMarker.SetHintShown(true);
			// Only from this point can a touch close the map.
			_isInteractable = true;
		}

		void OnFadeToMainComplete()
		{
			_fadeEffect.OnFadeComplete -= OnFadeToMainComplete;
			Close();
			HideMarkers();
			gameObject.SetActive(false);
			_gui.Show<MainMenuScreen>();
			_fadeEffect.FadeOut(0.25f);
		}

		/// <summary>
		/// Unsubscribes first so one fade runs this once. HideMarkers also covers the airplane,
		/// which Hide leaves alone.
		/// </summary>
		void OnFadeToCampaignComplete()
		{
			_fadeEffect.OnFadeComplete -= OnFadeToCampaignComplete;
			Close();
			HideMarkers();
			gameObject.SetActive(false);
			_gui.Show<CampaignMMXScreen>();
			_fadeEffect.FadeOut(0.25f);
			OnCampaignScreenShown();
		}

		void SetAirplanePos(Vector3 pos)
		{
			_airplane.position = pos;
			Vector3 localPos = _airplane.localPosition;
			localPos.z += 0.01f;
			_airplane.localPosition = localPos;
		}

		/// <summary>
		/// Follows the bound city, copies the camera's rotation and zeroes local z. _camera is used
		/// every frame, so SetCamera must come before the map becomes active.
		/// </summary>
		void Update()
		{
			if (_bindedCity != null)
			{
				transform.position = _bindedCity.transform.position;
			}
			transform.rotation = _camera.transform.rotation;
			Vector3 localPos = transform.localPosition;
			localPos.z = 0;
			transform.localPosition = localPos;
			ProcessTouchInput();
		}

		void ProcessTouchInput()
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					// CloseMapInternal clears _isInteractable, so several touches beginning in the
					// same frame close the map once.
					if (_isInteractable)
					{
						CloseMapInternal();
					}
				}
			}
		}

		private void CloseMapInternal()
		{
			// The handler is subscribed before FadeIn so that fade completion closes the map and
			// shows the campaign screen.
			_fadeEffect.OnFadeComplete += OnFadeToCampaignComplete;
			_fadeEffect.FadeIn(0.25f);
			_routeCoroutine = null;
			_destinationMarker.SetHintShown(false);
			_isInteractable = false;
			_gui.Hide<IntroScreen>();
		}
	}
}
