/*
 * Keeps a row of campaign city scenes under one root transform and moves a camera between them. It
 * also decides when the country map overlay is shown, closed or paused. FocusOn is the main entry
 * point: it creates the tier's city on demand through AddCityByDef and AddCity, which re-sort and
 * re-space the children. It then moves the camera to the city and hides every other city once the
 * move ends. Start injects dependencies and places the current city, which the tutorial can delay.
 * Update pauses the map while a dialog is open and brings it back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PestelLib.SharedLogic.Defs;
using PestelLib.UI;
using PestelLib.Utils;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class CityGrid : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty delegate so FocusOn can invoke it with no subscribers; it receives
        /// the newly focused city transform.
        /// </summary>
        public Action<Transform> OnChangeCity = c => { };
        /// <summary>
        /// Horizontal gap that UpdatePositions puts between neighbouring cities; with -2, each
        /// later child sits 2 units further toward negative x.
        /// </summary>
        public float Spacing = -2f;

        [Dependency] private Gui                                         _gui;
        [Dependency] private PestelLib.SharedLogic.Defs.Definitions      _definitions;
        [Dependency] private PestelLib.SharedLogic.SharedLogicCore       _sharedLogicCore;
        [Dependency] private GameBBMediator                           _gameBbMediator;
        [Dependency] private PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;

        [SerializeField] private Transform _citiesRoot;
        [SerializeField] private Transform _camera;
        [SerializeField] private Renderer _skyBackground;
        [SerializeField] private float _tweenDuration;

        [SerializeField] private CamAnim _camAnim;
        [SerializeField] private CitiesMap _map;

        [SerializeField] private IntroCityController _introSequence;

        /// <summary>
        /// Tier to city view; AddCity removes every entry except the city at _currentIndex, so this
        /// holds at most the current city and the one just added.
        /// </summary>
        private readonly Dictionary<CampaignTierDef, CityView> _intantiatedCities = new Dictionary<CampaignTierDef, CityView>();
        /// <summary>
        /// Sibling index of each city under _citiesRoot; SortCities rewrites it so it matches the
        /// child order.
        /// </summary>
        private readonly Dictionary<CityView, int> _citiesIndex = new Dictionary<CityView, int>();
        private Tweener _tweener;
        /// <summary>
        /// Sibling index of the city being shown; HideAllBut sets it and SortCities remaps it when
        /// children are reordered.
        /// </summary>
        private int _currentIndex;
        private CampaignTierDef _currentCityDef;
        private CityView _currentCity;
        public bool DebugNoMap;

        private CampaignMMXScreen _campaignScreen;

        /// <summary>
        /// The map may appear only when the debug switch is off, the game is in the menu, and there
        /// is no top screen or the top screen is the campaign screen.
        /// </summary>
        private bool IsMapCanBeShown => !DebugNoMap &&
                                        _gameBbMediator.IsInMenu &&
                                        (_gui.TopScreen == null || _gui.TopScreen.GetType() == typeof(CampaignMMXScreen));

        public CamAnim CamAnim => _camAnim;
        public Transform CitiesRoot => _citiesRoot;
        public Transform CurrentCity { get; private set; }

        public CitiesMap Map => _map;
        public Gui Gui => _gui;

        /// <summary>
        /// Plays the intro only until the GreenValleyEnter step is passed; it starts from
        /// _currentCity, so a city must already have been focused.
        /// </summary>
        public void FirstIntro()
        {
            if (_sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.GreenValleyEnter))
                return;
            
            _introSequence.Init(this, _sharedLogicCore, _commandProcessor);
            _introSequence.InitSequence(_currentCity);
        }
        
        /// <summary>
        /// Walks the camera backward through the tiers from idx. Each step is a 0.25 s linear tween
        /// whose OnComplete hides the other cities and recurses with idx - 1 until idx drops below
        /// 0.
        /// </summary>
        private void DoFirstIntro(int idx)
        {
            if (idx < 0)
                return;
            
            var def = _sharedLogicCore.Defs.LevelTiers[idx];
            if (def.Hidden)
                DoFirstIntro(idx - 1);
            
            if (!_intantiatedCities.ContainsKey(def))
            {
                AddCityByDef(def);
            }

            var index = 0;

            index = _citiesIndex[_intantiatedCities[def]];

            var minIdx = Mathf.Min(index, _currentIndex);
            var maxIdx = Mathf.Max(index, _currentIndex);
            
            // Activates every child between the old and new index so the cities the camera passes
            // stay visible during the move; HideAllBut trims them afterwards.
            for (var i = minIdx; i <= maxIdx; ++i)
            {
                var child = _citiesRoot.GetChild(i);
                child.gameObject.SetActive(true);
            }
            
            KillTweener();

            var targetPos = _intantiatedCities[def].transform.localPosition;
            
            // The camera takes the city's position with x mirrored, so a city at x = -2 gives a
            // camera x of 2.
            targetPos.x *= -1f;
            
            _tweener = DOTween.To(() => _camera.transform.localPosition,
                                  y => _camera.transform.localPosition = y,
                                  targetPos, 0.25f)
                              .SetEase(Ease.Linear)
                              .OnComplete(() =>
                              {
                                  HideAllBut(index);
                                  DoFirstIntro(idx-1);
                              });
        }

       
        /// <summary>
        /// Moves the camera to the tier's city, instantly or by tween, and decides from tier
        /// progress whether the map opens, closes or stays. It records the city as current and
        /// raises OnChangeCity.
        /// </summary>
        public void FocusOn(CampaignTierDef def, bool instant = false, bool mapAllowed = true, bool useTierBackground = false)
        {
            // With no city under the root there is nothing to move to, for example before
            // AddCurrentCity has run, so the call does nothing.
            if (_citiesRoot.childCount == 0)
            {
                return;    
            }
            
            var index = 0;

            // Creating the city can destroy other instantiated cities and reorder children, so the
            // index is read only after this step.
            if (!_intantiatedCities.ContainsKey(def))
            {
                AddCityByDef(def, useTierBackground);
            }

            index = _citiesIndex[_intantiatedCities[def]];

            var minIdx = Mathf.Min(index, _currentIndex);
            var maxIdx = Mathf.Max(index, _currentIndex);
            
            for (var i = minIdx; i <= maxIdx; ++i)
            {
                var child = _citiesRoot.GetChild(i);
                child.gameObject.SetActive(true);
            }
            
            // A killed DOTween tween does not fire OnComplete, so the previous move's HideAllBut
            // cannot run with an outdated index.
            KillTweener();

            var targetPos = _intantiatedCities[def].transform.localPosition;
            
            targetPos.x *= -1f;

            var curTierDef = _sharedLogicCore.Context.CampaignModule.GetCurrentTierDef();

            var unlockTierSequenceActive = _sharedLogicCore.Context.Queries.IsUnlockTierSequenceActive();
            // The map is wanted during the unlock-tier sequence or when the target tier is beyond
            // the player's current tier.
            var mapShouldBeShown = unlockTierSequenceActive || curTierDef.Tier < def.Tier;

            var mapShow = mapShouldBeShown && IsMapCanBeShown && mapAllowed;
            // mapShowBegin means the map is about to open now; mapShouldDisappear means it is
            // open, no longer wanted, and this call may change it.
            var mapShowBegin = mapShow && !_map.IsShown();
            var mapShouldDisappear = _map.IsShown() && !mapShouldBeShown && mapAllowed;

            if (mapShowBegin)
            {
                // A newly opened map is bound to the destination city, so it travels with that
                // city while the camera moves.
                _map.BindToCity(_intantiatedCities[def].transform);
                ShowMap(def, curTierDef);
            }
            else if(mapShouldDisappear)
            {
                if (_currentCity != null)
                {
                    // A closing map stays bound to the city being left; _currentCity is reassigned
                    // only below, so it still points at the old city here.
                    _map.BindToCity(_currentCity.transform);
                }
            }
            else
            {
                // Otherwise the map follows the camera; ShowMap repeats the visibility checks, so
                // this call can still return without showing it.
                _map.BindToCity(_camera.transform);
                if (mapShouldBeShown)
                {
                    ShowMap(def, curTierDef);
                }
            }

            if (instant)
            {
                _camera.transform.localPosition = targetPos;
                HideAllBut(index);
                if (mapShouldDisappear)
                {
                    _map.Close();
                }
            }
            else
            {
                // SetUpdate(true) makes the tween ignore Time.timeScale. The map is closed only
                // after the camera arrives.
                _tweener = DOTween.To(() => _camera.transform.localPosition,
                                      y => _camera.transform.localPosition = y,
                                      targetPos, _tweenDuration)
                                  .SetUpdate(true)
                                  .SetEase(Ease.InOutCubic)
                                  .OnComplete(() =>
                                  {
                                      HideAllBut(index);
                                      if (mapShouldDisappear)
                                      {
                                          _map.Close();
                                      }
                                  });
            }

            // Current-city state is updated last so the map binding above could still see the
            // previous city.
            _currentCity = _intantiatedCities[def];
            _currentCity.UpdateView(def, _skyBackground);
            _currentCityDef = def;
            CurrentCity = _citiesRoot.GetChild(index);
            OnChangeCity(_citiesRoot.GetChild(index));
        }

        /// <summary>
        /// Refreshes the map for the player's current tier, but only while the map is allowed;
        /// returns whether it was shown.
        /// </summary>
        public bool TryUpdateMap()
        {
            if (IsMapCanBeShown)
            {
                return UpdateMap(_sharedLogicCore.Context.CampaignModule.GetCurrentTierDef());
            }

            return false;
        }

        /// <summary>
        /// Shows the map for def when def is beyond the current tier or an unlock sequence is
        /// active; returns false without changing anything otherwise.
        /// </summary>
        public bool UpdateMap(CampaignTierDef def)
        {
            var curTierDef = _sharedLogicCore.Context.CampaignModule.GetCurrentTierDef();
            var mapShouldBeShown = curTierDef.Tier < def.Tier || _sharedLogicCore.Context.Queries.IsUnlockTierSequenceActive();

            if (mapShouldBeShown)
            {
                return ShowMap(def, curTierDef);
            }

            return false;
        }

        /// <summary>
        /// Opens the map on the tier's country and, during an unlock sequence for the current tier,
        /// starts the unlock animation from the previous country. Returns false when the map is not
        /// allowed, the tier's blocker level is not found, or the previous tier is missing.
        /// </summary>
        private bool ShowMap(CampaignTierDef def, CampaignTierDef curTierDef)
        {
            if (!IsMapCanBeShown)
            {
                return false;
            }

            var countryDef = _sharedLogicCore.Context.CampaignModule.GetCurrentCountry(def);
            // A tier without a matching blocker level def never shows the map.
            var blockerLevelDef = _sharedLogicCore.Defs.LevelDefs.FirstOrDefault(x => x.Id == def.BlockerId);

            if(blockerLevelDef == null)
            {
                return false;
            }

            _map.Show(countryDef.GeoLocator, countryDef);

            if (_sharedLogicCore.Context.Queries.IsUnlockTierSequenceActive() && def == curTierDef)
            {
                // Tier values appear to be one-based: for tier 3, tierIdx is 2. The previous tier
                // is the one whose Tier equals 2, and the current country comes from CampaignTier
                // 3.
                var tierIdx = ((int) def.Tier) - 1;
                CountryDef prevCountryDef = null;
                CountryDef currentCountryDef = null;
                // The first tier has no previous tier, so the flight starts from the player's home
                // country.
                if (tierIdx == 0)
                {
                    var homeCountry = _sharedLogicCore.Context.PlayerIdentity.HomeCountry;
                    prevCountryDef = _sharedLogicCore.Defs.Countries.First(x => x.Id == homeCountry);
                }
                else
                {
                    var prevTier = _sharedLogicCore.Defs.LevelTiers.FirstOrDefault(x => (int)x.Tier == tierIdx);
                    if (prevTier == null)
                    {
                        Debug.LogError("Can't find previous tier");
                        return false;
                    }

                    prevCountryDef = _sharedLogicCore.Context.CampaignModule.GetCurrentCountry(prevTier);
                }

                currentCountryDef = _sharedLogicCore.Context.CampaignModule.GetCurrentCountry((CampaignTier)(tierIdx + 1));
                _map.StartUnlockTierSequence(currentCountryDef, 0, prevCountryDef);
            }

            return true;
        }

        /// <summary>
        /// Leaves only the child at index active and records it as the current index.
        /// </summary>
        private void HideAllBut(int index)
        {
            for (var i = 0; i < _citiesRoot.childCount; i++)
            {
                var child = _citiesRoot.GetChild(i);
                child.gameObject.SetActive(i == index);
            }

            _currentIndex = index;
        }

        private void Awake()
        {
            // Uses only serialized references, so it can run before Start injects dependencies.
            _map.SetCamera(_camera.GetComponentInChildren<Camera>());
        }

        private void Start()
        {
            // Fills the [Dependency] fields; everything below needs them.
            ContainerHolder.Container.BuildUp(this);
            _gameBbMediator.OnReturnFromBattle += GameBbMediatorOnOnReturnFromBattle;

            // Until the tutorial is passed, AddCurrentCity returns early, so it is run again from
            // OnTutorialFlagSet when that flag is set.
            if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.Tutorial))
            {
                _sharedLogicCore.Context.TutorialModule.OnTutorialFlagSet += OnTutorialFlagSet;
            }

            AddCurrentCity();
        }

        private void OnTutorialFlagSet(TutorialFlags tutorialFlag)
        {
            if (tutorialFlag != TutorialFlags.Tutorial)
                return;
            
            AddCurrentCity();
        }

        /// <summary>
        /// After a battle, the current city's view is refreshed in case the tier's alternate-view
        /// state changed, and the campaign screen is fetched if it was not found earlier.
        /// </summary>
        private void GameBbMediatorOnOnReturnFromBattle()
        {
            if (_currentCity != null)
            {
                _currentCity.UpdateView(_currentCityDef, _skyBackground);
            }

            if (_campaignScreen == null)
            {
                _campaignScreen = _gui.Get<CampaignMMXScreen>();
            }
        }

        /// <summary>
        /// Finds the last tier before the first tier whose blocker is set and not completed, then
        /// creates and instantly focuses that city.
        /// </summary>
        public void AddCurrentCity()
        {
            if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.Tutorial))
                return;

            if (_campaignScreen == null)
            {
                _campaignScreen = _gui.Get<CampaignMMXScreen>();
            }

            List<CampaignTierDef> levelTiers = _definitions.LevelTiers;
            CampaignTierDef prev = null;
            var lastLocked = true;
            foreach (var tierDef in levelTiers)
            {
                // Here locked is true when the tier has no blocker or its blocker level is
                // completed.
                bool locked = 
                    string.IsNullOrEmpty(tierDef.BlockerId) 
                    || _sharedLogicCore.Context.CampaignModule.GetLevelState(tierDef.BlockerId).EventState == EventState.Completed;

                // A tier with a pending blocker that follows a completed one is the first
                // unfinished tier, so the tier before it is shown.
                if (!locked && lastLocked)
                {
                    AddCityByDef(prev);
                    FocusOn(prev, instant: true, mapAllowed: true);
                }
                
                lastLocked = locked;

                prev = tierDef;
            }
        }

        /// <summary>
        /// Loads the city prefab from Resources under "Cities/" plus the background id. The id
        /// comes from the tier itself when useTierBackground is set and from the tier's current
        /// country otherwise. If no prefab is found, nothing is added.
        /// </summary>
        private void AddCityByDef(CampaignTierDef def, bool useTierBackground = false)
        {
            string backgroundId = null;
            if (useTierBackground)
            {
                backgroundId = def.CampaignBackgroundId;
            }
            else
            {
                backgroundId = _sharedLogicCore.Context.CampaignModule.GetCurrentCountry(def).CampaignBackgroundId;
            }
            
            var pr = Resources.Load<GameObject>("Cities/" + backgroundId);
            if (pr != null)
            {
                AddCity(def, Instantiate(pr).GetComponent<CityView>());
            }
        }

        /// <summary>
        /// The camera stays on while the map is shown, even if isCameraEnabled is false.
        /// </summary>
        public void SetVisible(bool isCityVisible, bool isCameraEnabled = false)
        {
            _camera.gameObject.SetActive(_map.IsShown() || isCameraEnabled);
            _citiesRoot.gameObject.SetActive(isCityVisible);
        }


        public void RotateCityCW()
        {
        }

        public void RotateCityToCenter()
        {
        }

        public void RotateCityCCW()
        {
        }

        private void OnDestroy()
        {
            if (_gameBbMediator != null)
            {
                _gameBbMediator.OnReturnFromBattle -= GameBbMediatorOnOnReturnFromBattle;
            }

            if (_sharedLogicCore.Context.TutorialModule.OnTutorialFlagSet != null)
            {
                _sharedLogicCore.Context.TutorialModule.OnTutorialFlagSet -= OnTutorialFlagSet;
            }

            KillTweener();
        }

        private void KillTweener()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
            }
        }

        /// <summary>
        /// Registers a new city under the root, destroys every other city except the current one,
        /// then re-sorts and re-spaces the children. A tier that is already registered is ignored.
        /// </summary>
        private void AddCity(CampaignTierDef def, CityView city)
        {
            if (_intantiatedCities.ContainsKey(def))
            {
                return;
            }

            if (_citiesIndex.ContainsKey(city))
            {
                Debug.LogError("Something wrong");
                return;
            }

            city.Initialize();
            
            city.transform.SetParent(_citiesRoot, false);
            
            // Keys are copied to an array because entries are removed from the dictionaries while
            // iterating.
            foreach (var item in _citiesIndex.Keys.ToArray())
            {
                if (_currentIndex != _citiesIndex[item])
                {
                    var key = _intantiatedCities.First(x => x.Value == item).Key;
                    _intantiatedCities.Remove(key);
                    _citiesIndex.Remove(item);
                    // The city is detached before Destroy, which runs at frame end, so it no
                    // longer counts among the root's children for SortCities and UpdatePositions.
                    item.transform.SetParent(null);
                    Destroy(item.gameObject);
                }
            }

            _intantiatedCities.Add(def, city);
            // The index stored here is temporary; SortCities replaces it right away.
            _citiesIndex.Add(city, city.transform.GetSiblingIndex());

            SortCities();
            UpdatePositions();
        }

        /// <summary>
        /// Orders the instantiated cities as siblings in LevelTiers order, packing them into
        /// indices 0, 1 and so on. It moves _currentIndex along with the current city.
        /// </summary>
        private void SortCities()
        {
            var idx = 0;
            for (int i = 0; i < _definitions.LevelTiers.Count; i++)
            {
                var def = _definitions.LevelTiers[i];
                if (_intantiatedCities.ContainsKey(def))
                {
                    var city = _intantiatedCities[def];
                    // For example, if the current city was at index 1 and becomes the first sorted
                    // entry, _currentIndex becomes 0.
                    if (_currentIndex == _citiesIndex[city])
                    {
                        _currentIndex = idx;
                    }

                    city.transform.SetSiblingIndex(idx);
                    _citiesIndex[city] = idx;
                    ++idx;
                }
            }
        }

        /// <summary>
        /// Spaces cities around the current one, which stays where it is. With Spacing -2, the
        /// current city at index 0 and x = 0 leaves the next child at x = -2. Each child is also
        /// moved to the "City" layer.
        /// </summary>
        private void UpdatePositions()
        {
            var currentCamPos = _citiesRoot.GetChild(_currentIndex).localPosition;
            for (int i = 0; i < _citiesRoot.childCount; i++)
            {
                var t = _citiesRoot.GetChild(i);
                var targetPos = new Vector3(Spacing * (i - _currentIndex) + currentCamPos.x, 0, 0);
                t.localPosition = targetPos;
                t.ChangeLayersRecursively("City");
            }
        }

        /// <summary>
        /// Sets the sky blend directly to 0.8 and pauses the map.
        /// </summary>
        public void SetTutorialSky()
        {
            _skyBackground.material.SetFloat("_Blend", 0.8f);
            _map.Suspend();
        }

        public void SetCitySky()
        {
            // Tweens the sky blend to 0.5 over one second, ignoring Time.timeScale.
            DOTween.To(() => _skyBackground.material.GetFloat("_Blend"), x => _skyBackground.material.SetFloat("_Blend", x), 0.5f, 1f)
                   .SetUpdate(true);
        }

        /// <summary>
        /// Checked every frame: an open dialog pauses a shown map, and once no dialog is visible a
        /// paused map is shown again for the current tier.
        /// </summary>
        private void Update()
        {
            if (_map.IsShown() && _gui.AnyVisibleDialog)
            {
                _map.Suspend();
            }
            else if (IsMapCanBeShown && _map.IsSuspended && !_gui.AnyVisibleDialog)
            {
                UpdateMap(_sharedLogicCore.Context.CampaignModule.GetCurrentTierDef());
            }
        }
    }
}
