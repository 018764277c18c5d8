/*
 * Plays the intro transition from the player's first city to the city of the last visible campaign
 * tier. Init must run first to store the grid, shared logic, command processor and campaign
 * screen. InitSequence then moves the first city onto an anchor, spawns the last city on another
 * anchor and starts a coroutine. The coroutine shows a coach message, plays the animation and then
 * restores everything. The grid's camera animation is off while the sequence runs, and IsPlaying
 * reports true until the coroutine clears its handle.
 */
using System.Collections;
using System.Collections.Generic;
using S;
using DarkTonic.MasterAudio;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogicClient;
using UnityEngine;
using UnityDI;

public class IntroCityController : MonoBehaviour
{
    [SerializeField] Animation _animation;
    [SerializeField] Transform _firstCityLoc;
    [SerializeField] Transform _lastCityLoc;

    private SharedLogicCore _sharedLogicCore;
    private CommandProcessor _commandProcessor;
    private Fencing.CityGrid _cityGrid;
    private Fencing.CampaignMMXScreen _pveScreen;

    /// <summary>
    /// The saved parent and local position let the first city be put back exactly after the
    /// animation.
    /// </summary>
    private Transform _firstCity;
    private GameObject _lastCity;
    private Transform _firstCityParent;
    private Vector3 _firstCityLocalPos;
    private Coroutine _routine;

    public void Init(Fencing.CityGrid cityGrid, SharedLogicCore sharedLogic, CommandProcessor commandProcessor)
    {
        _cityGrid = cityGrid;
        _sharedLogicCore = sharedLogic;
        _commandProcessor = commandProcessor;

        _pveScreen = _cityGrid.Gui.Get<Fencing.CampaignMMXScreen>();
    }

    public void InitSequence(Fencing.CityView firstCity)
    {
        this.gameObject.SetActive(true);
        SetFirstCity(firstCity);
        // Must follow SetFirstCity, because the spawned city copies the first city's local
        // rotation.
        SetLastCity();

        _routine = StartCoroutine(DoPlaySequence());

        _cityGrid.CamAnim.enabled = false;
    }

    public bool IsPlaying()
    {
        return _routine != null;
    }

    private IEnumerator DoPlaySequence()
    {
        yield return new WaitForSeconds(2f);
        var localization = ContainerHolder.Container.Resolve<LocalizationData>();
        Fencing.MessageBoxScreen msgWindow = null;
        // The callback records the tutorial flag and clears msgWindow, which is what lets the wait
        // loop below finish.
        msgWindow = Fencing.MessageBoxScreen.ShowCoachHit(localization.Get("intro_coach_final_target_caption"),
            localization.Get("intro_coach_final_target_desc"), ()=>
        {
            _commandProcessor.ExecuteCommand(new CommandTutorInfoPassed{ Flag = TutorialFlags.SnowCity}, null);
            msgWindow = null;
        });

        while (msgWindow != null)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        _pveScreen.ResetCityName();
        _animation.Play();
        MasterAudio.PlaySound("IntroTransition");
        while(_animation.isPlaying)
        {
            yield return null;
        }

        _firstCity.parent = _firstCityParent;
        _firstCity.localPosition = _firstCityLocalPos;

        Destroy(_lastCity);
        // The lines after SetActive(false) still run, because no yield comes between them.
        this.gameObject.SetActive(false);
        _cityGrid.CamAnim.enabled = true;
        _routine = null;
    }

    private void SetFirstCity(Fencing.CityView city)
    {
        _firstCity = city.transform;
        _firstCityParent = _firstCity.parent;
        _firstCityLocalPos = _firstCity.localPosition;
        _firstCity.parent = _firstCityLoc;
        _firstCity.localPosition = Vector3.zero;
    }

    private void SetLastCity()
    {
        CampaignTierDef firstStoryTier = null;
        // Walks from the end, so it picks the non-hidden tier with the highest index; with tiers
        // [A, B hidden, C hidden] it picks A.
        for (int i = _sharedLogicCore.Defs.LevelTiers.Count - 1; i >= 0 ; i--)
        {
            if(_sharedLogicCore.Defs.LevelTiers[i].Hidden)
                continue;
            firstStoryTier = _sharedLogicCore.Defs.LevelTiers[i];
            break;
        }

        var cityId = _sharedLogicCore.Context.CampaignModule.GetCurrentCountry(firstStoryTier).CampaignBackgroundId; 
        var cityResource = Resources.Load<GameObject>("Cities/" + cityId);
        // If no prefab exists under Cities/ for that background id, no last city is spawned, but
        // the tier's name is still shown.
        if (cityResource != null)
        {
            _lastCity = Instantiate(cityResource);
            _lastCity.transform.parent = _lastCityLoc;
            _lastCity.transform.localPosition = Vector3.zero;
            _lastCity.transform.localRotation = _firstCity.transform.localRotation;
            PestelLib.Utils.LayerUtils.ChangeLayersRecursively(_lastCity, gameObject.layer);
        }

        _pveScreen.OverrideCityName(firstStoryTier);
    }
}
