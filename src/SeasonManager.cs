/*
 * Works out which regular and hell seasons the player has unlocked, fills in their menu texts, and
 * drives the overall star and hell-level progress bars. All of it comes from PlayerPrefs keys and
 * from DataManager's two owned-car-class lists. Start and CalculateAgain run the same pass. Each
 * Season runs OpenSeason and then WriteValues, and its maxStar is added to totalSeasonStarCount.
 * If seasons[1] is open, hell mode is unlocked; then the bonus modes are checked and both
 * percentage bars are set. Hell seasons are evaluated only from OpenHellModeButton. CheckSeason
 * and CheckSeasonHell play each season's unlock animation once, remembered through per-season
 * PlayerPrefs flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the first component that wakes; any later component finds it already set and
    /// destroys itself.
    /// </summary>
    public static SeasonManager instance;


    /// <summary>
    /// Set to true only by HellModeUnlock, which runs when seasons[1] is open; OpenHellModeButton
    /// refuses to open the hell panel while it is false.
    /// </summary>
    public bool isHellSeasonOpened;
    public int userTotalStarCount;
    public int userHellTotalStarCount;
    /// <summary>
    /// Sum of maxStar over every season, used as the denominator of the overall progress; Start and
    /// CalculateAgain zero it before summing.
    /// </summary>
    public int totalSeasonStarCount;
    /// <summary>
    /// Whole-number percentage of stars collected, clamped to at most 100 before it is shown and
    /// put on progressSlider.
    /// </summary>
    public int calculatedProgress;
    /// <summary>
    /// Whole-number percentage of the 50 hell levels finished, for example 17 finished levels give
    /// 17 * 100 / 50 = 34.
    /// </summary>
    public int calculatedHellProgress;
    /// <summary>
    /// Number of HellModeLevel1 to HellModeLevel50 keys whose stored value equals 1.
    /// </summary>
    public int userTotalHellLevelCount;

    public Slider progressSlider;
    public Slider progressHellSlider;

    public Text progressText;
    public Text progressHellText;
    public Text totalStarText;
    public Text totalLvlText;
    public Text hellModeLockedText;

    public Image hellModeLockedImage;

    /// <summary>
    /// One cached WaitForSeconds, reused by every CloseLockScreen call instead of allocating a new
    /// wait each time.
    /// </summary>
    WaitForSeconds closeTime = new WaitForSeconds(2.5f);

    public stageChange stage;

    public MenuManagement menuManagement;

    public GameObject GameModesPanel;
    public GameObject SeasonPanel;

    /// <summary>
    /// Entry i is checked against level (i + 1) * 10, so the list order maps entries to levels 10,
    /// 20, 30 and so on.
    /// </summary>
    public List<BonusModes> bonusModes = new List<BonusModes>();

    /// <summary>
    /// Order matters: WriteValues(i) picks its level range from the index, seasons[1] gates hell
    /// mode, and CheckSeason addresses entries 1 to 4 directly.
    /// </summary>
    public List<Season> seasons = new List<Season>();
    public List<HellSeason> hellSeasons = new List<HellSeason>();

    /// <summary>
    /// One regular season. OpenSeason decides from the total star count and ownership of
    /// reqCarClass whether it opens, and adjusts the tick images and garage button. WriteValues
    /// then writes the star tally and requirement texts. It reads calculatedReqStar, which
    /// OpenSeason sets, so OpenSeason must run first.
    /// </summary>
    [System.Serializable]
    public class Season
    {
        public string seasonName;
        /// <summary>
        /// Stars needed across the whole game, compared against the total star count passed into
        /// OpenSeason rather than this season's own stars.
        /// </summary>
        public int requirementStarToUnlock;
        /// <summary>
        /// Denominator of this season's star text and its share of totalSeasonStarCount; hidden in
        /// the inspector, so the initializer value applies.
        /// </summary>
        [HideInInspector]
        public int maxStar = 30; // 30

        public GameObject lockedScreen;

        /// <summary>
        /// OpenSeason only ever sets isOpened to true, so once a season opens it stays open for the
        /// life of this object.
        /// </summary>
        public bool isOpened, isAnimationPlayed;

        public Text seasonStarText;
        public Text requireStarText;
        public Text requireCarClassText;
        public Image carDoneImage;

        [Header("STARDONE IMAGE")]
        public Image starDoneImage;

        public GameObject GarageButton;

        /// <summary>
        /// The enum name (A to E) is the string looked up in both owned-class lists and the letter
        /// shown in requireCarClassText.
        /// </summary>
        public ReqCarClass reqCarClass;
        public enum ReqCarClass { A, B, C, D, E }

        /// <summary>
        /// The five tallies are zeroed at the start of every WriteValues. calculatedReqStar carries
        /// OpenSeason's result over to WriteValues.
        /// </summary>
        int seasonOneCount, seasonTwoCount, seasonThreeCount, seasonFourCount, seasonFiveCount, calculatedReqStar;

        /// <summary>
        /// Scratch flags for OpenSeason; carYes ends true when the class is in either the purchased
        /// list or the reward list.
        /// </summary>
        bool carMainList, carRewardedList, carYes;

        /// <summary>
        /// The four final branches cover every pairing of star requirement met or unmet with car
        /// class owned or not. Example: requirement 25, starCount 18, class owned;
        /// calculatedReqStar becomes 7 and the third branch makes carDoneImage opaque.
        /// </summary>
        public void OpenSeason(int starCount)
        {
            // A positive value is the number of stars still missing; zero or less means the
            // requirement is met, for example 25 - 18 = 7.
            calculatedReqStar = requirementStarToUnlock - starCount;

            #region USER CAR CHECK FOR OPEN SEASONS
            // Every case runs the same two lookups for its own letter. Any enum value outside A to
            // E would leave carYes at its previous value.
            switch (reqCarClass)
            {
                case ReqCarClass.A:

                    if (DataManager.instance.playerData.userOwnedCarClasses.Contains("A"))
                    {
                        carMainList = true;
                    }
                    else
                    {
                        carMainList = false;
                    }

                    if (DataManager.instance.playerData.userOwnedCarClassesFromReward.Contains("A"))
                    {
                        carRewardedList = true;
                    }
                    else
                    {
                        carRewardedList = false;
                    }

                    // The else-if condition is the exact complement of the if, so carYes is always
                    // assigned in each case.
                    if (carMainList || carRewardedList)
                    {
                        carYes = true;
                    }
                    else if (!carMainList && !carRewardedList)
                    {
                        carYes = false;
                    }
                    break;

                case ReqCarClass.B:

                    if (DataManager.instance.playerData.userOwnedCarClasses.Contains("B"))
                    {
                        carMainList = true;
                    }
                    else
                    {
                        carMainList = false;
                    }

                    if (DataManager.instance.playerData.userOwnedCarClassesFromReward.Contains("B"))
                    {
                        carRewardedList = true;
                    }
                    else
                    {
                        carRewardedList = false;
                    }

                    if (carMainList || carRewardedList)
                    {
                        carYes = true;
                    }
                    else if (!carMainList && !carRewardedList)
                    {
                        carYes = false;
                    }
                    break;

                case ReqCarClass.C:

                    if (DataManager.instance.playerData.userOwnedCarClasses.Contains("C"))
                    {
                        carMainList = true;
                    }
                    else
                    {
                        carMainList = false;
                    }

                    if (DataManager.instance.playerData.userOwnedCarClassesFromReward.Contains("C"))
                    {
                        carRewardedList = true;
                    }
                    else
                    {
                        carRewardedList = false;
                    }

                    if (carMainList || carRewardedList)
                    {
                        carYes = true;
                    }
                    else if (!carMainList && !carRewardedList)
                    {
                        carYes = false;
                    }
                    break;

                case ReqCarClass.D:

                    if (DataManager.instance.playerData.userOwnedCarClasses.Contains("D"))
                    {
                        carMainList = true;
                    }
                    else
                    {
                        carMainList = false;
                    }

                    if (DataManager.instance.playerData.userOwnedCarClassesFromReward.Contains("D"))
                    {
                        carRewardedList = true;
                    }
                    else
                    {
                        carRewardedList = false;
                    }

                    if (carMainList || carRewardedList)
                    {
                        carYes = true;
                    }
                    else if (!carMainList && !carRewardedList)
                    {
                        carYes = false;
                    }
                    break;


                case ReqCarClass.E:

                    if (DataManager.instance.playerData.userOwnedCarClasses.Contains("E"))
                    {
                        carMainList = true;
                    }
                    else
                    {
                        carMainList = false;
                    }

                    if (DataManager.instance.playerData.userOwnedCarClassesFromReward.Contains("E"))
                    {
                        carRewardedList = true;
                    }
                    else
                    {
                        carRewardedList = false;
                    }

                    if (carMainList || carRewardedList)
                    {
                        carYes = true;
                    }
                    else if (!carMainList && !carRewardedList)
                    {
                        carYes = false;
                    }
                    break;
            }
            #endregion

            // Both requirements met: the season opens and its garage button is hidden.
            if (starCount >= requirementStarToUnlock && carYes)
            {
                isOpened = true;
                GarageButton.SetActive(false);
            }
            else if (starCount >= requirementStarToUnlock && !carYes)
            {
                // Stars met but no car of the class: only the star tick is made fully opaque by
                // setting its alpha to 1.
                Color co = starDoneImage.color;
                co.a = 1f;
                starDoneImage.color = co;

                // LastSeason is stored as an int by CheckSeason and compared as text with the
                // garage button's GameObject name. The button shows only on the most recently
                // unlocked season whose button name is that number, for example LastSeason 2 and a
                // button named "2".
                if (PlayerPrefs.GetInt("LastSeason").ToString() == GarageButton.name)
                {
                    GarageButton.SetActive(true);
                }
                else
                {
                    GarageButton.SetActive(false);
                }
                
            }
            else if (starCount < requirementStarToUnlock && carYes)
            {
                // Car owned but stars short: the car tick becomes opaque. The garage button is
                // hidden only when it matches LastSeason; otherwise its active state is left as it
                // was.
                Color co = carDoneImage.color;
                co.a = 1f;
                carDoneImage.color = co;

                if (PlayerPrefs.GetInt("LastSeason").ToString() == GarageButton.name)
                {
                    GarageButton.SetActive(false);
                }
            }
            else if (starCount < requirementStarToUnlock && !carYes)
            {
                // Neither requirement met: the same garage-button rule as in the stars-only branch
                // applies.
                if (PlayerPrefs.GetInt("LastSeason").ToString() == GarageButton.name)
                {
                    GarageButton.SetActive(true);
                }
                else
                {
                    GarageButton.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Sums the LevelScore keys for the ten levels of this index, levels index * 10 + 1 through
        /// index * 10 + 10, and writes "sum/maxStar". Index 0 writes only the star text; indices 1
        /// to 4 also write the star and car requirement texts; any other index writes nothing.
        /// Example: index 2 sums LevelScore21 to LevelScore30, and a sum of 22 shows "22/30".
        /// </summary>
        public void WriteValues(int index)
        {
            // Zeroed first so repeated calls from Start and CalculateAgain do not add onto the
            // previous totals.
            seasonOneCount = 0;
            seasonTwoCount = 0;
            seasonThreeCount = 0;
            seasonFourCount = 0;
            seasonFiveCount = 0;



            switch (index)
            {

                case 0:

                    for (int i = 1; i <= 10; i++)
                    {
                        seasonOneCount += PlayerPrefs.GetInt("LevelScore" + i);
                    }
                    seasonStarText.text = seasonOneCount + "/" + maxStar;

                    break;
                case 1:

                    for (int i = 11; i <= 20; i++)
                    {
                        seasonTwoCount += PlayerPrefs.GetInt("LevelScore" + i);
                    }
                    seasonStarText.text = seasonTwoCount + "/" + maxStar;

                    // Uses the value from the last OpenSeason call, for example 7 shows "COLLECT 7
                    // more stars!" and 0 or below shows the all-collected text.
                    if (calculatedReqStar >= 1)
                    {
                        requireStarText.text = "COLLECT " + calculatedReqStar + " more stars!";
                    }
                    else if (calculatedReqStar <= 0)
                    {
                        requireStarText.text = "ALL STARS COLLECTED!";
                    }

                    // Enum ToString gives the bare letter, so class C shows "C Class Car!".
                    requireCarClassText.text = reqCarClass + " Class Car!";
                    break;

                case 2:

                    for (int i = 21; i <= 30; i++)
                    {
                        seasonThreeCount += PlayerPrefs.GetInt("LevelScore" + i);
                    }
                    seasonStarText.text = seasonThreeCount + "/" + maxStar;

                    if (calculatedReqStar >= 1)
                    {
                        requireStarText.text = "COLLECT " + calculatedReqStar + " more stars!";
                    }
                    else if (calculatedReqStar <= 0)
                    {
                        requireStarText.text = "ALL STARS COLLECTED!";
                    }

                    requireCarClassText.text = reqCarClass + " Class Car!";
                    break;

                case 3:

                    for (int i = 31; i <= 40; i++)
                    {
                        seasonFourCount += PlayerPrefs.GetInt("LevelScore" + i);
                    }
                    seasonStarText.text = seasonFourCount + "/" + maxStar;

                    if (calculatedReqStar >= 1)
                    {
                        requireStarText.text = "COLLECT " + calculatedReqStar + " more stars!";
                    }
                    else if (calculatedReqStar <= 0)
                    {
                        requireStarText.text = "ALL STARS COLLECTED!";
                    }

                    requireCarClassText.text = reqCarClass + " Class Car!";
                    break;

                case 4:

                    for (int i = 41; i <= 50; i++)
                    {
                        seasonFiveCount += PlayerPrefs.GetInt("LevelScore" + i);
                    }
                    seasonStarText.text = seasonFiveCount + "/" + maxStar;

                    if (calculatedReqStar >= 1)
                    {
                        requireStarText.text = "COLLECT " + calculatedReqStar + " more stars!";
                    }
                    else if (calculatedReqStar <= 0)
                    {
                        requireStarText.text = "ALL STARS COLLECTED!";
                    }

                    requireCarClassText.text = reqCarClass + " Class Car!";
                    break;
            }

        }
    }

    /// <summary>
    /// One hell season. Unlocking depends on finished HellModeLevel keys and ownership of
    /// reqCarClass; stars play no part.
    /// </summary>
    [System.Serializable]
    public class HellSeason
    {
        public string seasonName;
        

        public GameObject lockedScreen;

        public bool isOpened, isCarsOpened, isAnimationPlayed;

        public Text requireText;
        public Image carDoneImage;
        /// <summary>
        /// Upper bound on the level numbers OpenSeason reads: each loop only looks at keys whose
        /// number is below maxLevelCount.
        /// </summary>
        public int maxLevelCount;

        [Header("STARDONE IMAGE")]
        public Image starDoneImage;

        public GameObject GarageButton;

        public ReqCarClass reqCarClass;
        public enum ReqCarClass { A, B, C, D, E }

        /// <summary>
        /// First records class ownership, then walks four key ranges (1 to 10, 10 to 20, 20 to 30,
        /// 30 to 40), reading only keys below maxLevelCount. Each read key overwrites isOpened, so
        /// the state left is the one from the last key read. Example: maxLevelCount 15 reads keys 1
        /// to 10 and then 10 to 14, and the last two loops read nothing.
        /// </summary>
        public void OpenSeason()
        {
            // Ownership counts whether the class is in the purchased list or the reward list.
            if (DataManager.instance.playerData.userOwnedCarClasses.Contains(reqCarClass.ToString()) || DataManager.instance.playerData.userOwnedCarClassesFromReward.Contains(reqCarClass.ToString()))
            {
                isCarsOpened = true;
            }
            else if (!DataManager.instance.playerData.userOwnedCarClasses.Contains(reqCarClass.ToString()) && !DataManager.instance.playerData.userOwnedCarClassesFromReward.Contains(reqCarClass.ToString()))
            {
                isCarsOpened = false;
            }

            

            // S1 range: a finished level opens the season without any car check and, while
            // isCompleteHell is 0, sets IsHellTut to 1. An unfinished level locks it and writes
            // the S1 requirement text.
            for (int i = 1; i < 11; i++)
            {
                if (i < maxLevelCount)
                {
                    if (PlayerPrefs.GetInt("HellModeLevel" + i) == 1)
                    {
                        isOpened = true; // S1 finished here!

                        if (PlayerPrefs.GetInt("isCompleteHell") == 0)
                        {
                            PlayerPrefs.SetInt("IsHellTut", 1);
                        }
                    }

                    else
                    {
                        isOpened = false;

                        requireText.text = "FINISH ALL LEVELS IN S1!";
                    }
                }
            }

            // From this range on, a finished level also needs the car class. Without it the method
            // returns at once with the garage button shown, so the remaining keys are not read and
            // isOpened stays false.
            for (int i = 10; i < 21; i++)
            {
                if (i < maxLevelCount)
                {
                    if (PlayerPrefs.GetInt("HellModeLevel" + i) == 1) // S2 finished here!
                    {
                        if (isCarsOpened)
                        {
                            isOpened = true;
                            GarageButton.SetActive(false);
                        }
                        else
                        {
                            isOpened = false;
                            print(seasonName + ": " + reqCarClass.ToString() + " Sınıfı araç gerekli açman için");
                            GarageButton.SetActive(true);

                            return;
                        }
                    }
                    else
                    {
                        // An unfinished level locks the season and writes the S2 text; a later
                        // finished key in this or a following range can still set isOpened back to
                        // true.
                        isOpened = false;
                        requireText.text = "FINISH ALL LEVELS IN S2!";
                    }
                }
                
            }

            // S3 range: the same finished-plus-car rule as S2, with an early return when the class
            // is missing.
            for (int i = 20; i < 31; i++)
            {
                if (i < maxLevelCount)
                {
                    if (PlayerPrefs.GetInt("HellModeLevel" + i) == 1) // S3 finished here!
                    {
                        if (isCarsOpened)
                        {
                            isOpened = true;
                            GarageButton.SetActive(false);
                        }
                        else
                        {
                            isOpened = false;
                            print(seasonName + ": " + reqCarClass.ToString() + " Sınıfı araç gerekli açman için");
                            GarageButton.SetActive(true);
                            return;
                        }
                    }
                    else
                    {
                        isOpened = false;
                        requireText.text = "FINISH ALL LEVELS IN S3!";
                    }
                }
                
            }

            // S4 range: the last range read, so with maxLevelCount above 30 these keys decide the
            // final state.
            for (int i = 30; i < 41; i++)
            {
                if (i < maxLevelCount)
                {
                    if (PlayerPrefs.GetInt("HellModeLevel" + i) == 1) // S4 finished here
                    {
                        if (isCarsOpened)
                        {
                            isOpened = true;
                            GarageButton.SetActive(false);
                        }
                        else
                        {
                            isOpened = false;
                            print(seasonName + ": " + reqCarClass.ToString() + " Sınıfı araç gerekli açman için");
                            GarageButton.SetActive(true);
                            return;
                        }
                    }
                    else
                    {
                        isOpened = false;
                        requireText.text = "FINISH ALL LEVELS IN S4!";
                    }
                }
            }
        }


        
    }

    /// <summary>
    /// isLocked is set to true once the FinishedLevel key for the given level equals 1, and nothing
    /// here sets it back to false.
    /// </summary>
    [System.Serializable]
    public class BonusModes
    {
        public string levelName;
        public string bonusModeName;
        public bool isLocked;
        public string bonusModeLevelName;

        public void CheckBonusLevel(int LevelID)
        {
            // Level 50 is read as 49, so the fifth entry, asked for (4 + 1) * 10 = 50, checks
            // FinishedLevel49.
            if(LevelID == 50)
            {
                LevelID = 49;
            }

            if (PlayerPrefs.GetInt("FinishedLevel" + LevelID) == 1)
            {
                isLocked = true;
            }
        }
    }

    /// <summary>
    /// Destroy(this) removes only this duplicate component; its GameObject stays.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }


    /// <summary>
    /// On the first unlock (HMUnlockAnim 0) it enables the animator on the lock image's parent and
    /// stores HMUnlockAnim and IsHellTut as 1. Later calls skip the animation and hide the lock
    /// text and image, stop the animator, and show the level count and hell slider. Both paths mark
    /// hell mode open.
    /// </summary>
    void HellModeUnlock()
    {
        if (PlayerPrefs.GetInt("HMUnlockAnim") == 0)
        {
            hellModeLockedImage.transform.parent.transform.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("HMUnlockAnim", 1);

            PlayerPrefs.SetInt("IsHellTut", 1);
        }
        else
        {
            hellModeLockedText.text = "";
            hellModeLockedImage.gameObject.SetActive(false);
            hellModeLockedImage.transform.parent.transform.GetComponent<Animator>().enabled = false;
            totalLvlText.gameObject.SetActive(true);
            progressHellSlider.gameObject.SetActive(true);
        }
        isHellSeasonOpened = true;
    }

    /// <summary>
    /// Waits closeTime (2.5 seconds) so the unlock animation can play before the lock screen is
    /// deactivated.
    /// </summary>
    private IEnumerator CloseLockScreen(GameObject screen)
    {
        yield return closeTime;
        screen.SetActive(false);
    }

    /// <summary>
    /// For IDs 1 to 4, an open season plays its lock-screen animation only while its S{n}Anim flag
    /// is 0. It then sets the flag, closes the screen after the delay and stores LastSeason = n. On
    /// later calls it simply hides the lock screen. Any other ID does nothing, and seasons must
    /// hold at least SeasonID + 1 entries.
    /// </summary>
    public void CheckSeason(int SeasonID)
    {
        switch (SeasonID)
        {
            case 1:
                if (seasons[1].isOpened)
                {

                    if (PlayerPrefs.GetInt("S1Anim") == 0)
                    {
                        seasons[1].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S1Anim", 1);
                        StartCoroutine(CloseLockScreen(seasons[1].lockedScreen));


                        // Read back by Season.OpenSeason to decide which season's garage button is
                        // shown.
                        PlayerPrefs.SetInt("LastSeason", 1);
                    }
                    else
                    {
                        seasons[1].lockedScreen.SetActive(false);

                    }
                }
                break;

            case 2:
                if (seasons[2].isOpened)
                {

                    if (PlayerPrefs.GetInt("S2Anim") == 0)
                    {
                        seasons[2].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S2Anim", 1);
                        StartCoroutine(CloseLockScreen(seasons[2].lockedScreen));


                        PlayerPrefs.SetInt("LastSeason", 2);
                    }
                    else
                    {
                        seasons[2].lockedScreen.SetActive(false);

                    }
                }
                break;

            case 3:

                if (seasons[3].isOpened)
                {
                    if (PlayerPrefs.GetInt("S3Anim") == 0)
                    {
                        seasons[3].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S3Anim", 1);
                        StartCoroutine(CloseLockScreen(seasons[3].lockedScreen));


                        PlayerPrefs.SetInt("LastSeason", 3);

                    }
                    else
                    {
                        seasons[3].lockedScreen.SetActive(false);
                    }
                }
                break;

            case 4:
                if (seasons[4].isOpened)
                {
                    if (PlayerPrefs.GetInt("S4Anim") == 0)
                    {
                        seasons[4].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S4Anim", 1);
                        StartCoroutine(CloseLockScreen(seasons[4].lockedScreen));


                        PlayerPrefs.SetInt("LastSeason", 4);
                    }
                    else
                    {
                        seasons[4].lockedScreen.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Same once-only unlock pattern as CheckSeason, using the S{n}AnimHell flags and hellSeasons;
    /// it records the season number under LastHellSeason.
    /// </summary>
    public void CheckSeasonHell(int SeasonID)
    {
        switch (SeasonID)
        {
            case 1:
                if (hellSeasons[1].isOpened)
                {
                    if (PlayerPrefs.GetInt("S1AnimHell") == 0)
                    {
                        hellSeasons[1].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S1AnimHell", 1);
                        StartCoroutine(CloseLockScreen(hellSeasons[1].lockedScreen));


                        PlayerPrefs.SetInt("LastHellSeason", 1);
                    }
                    else
                    {
                        hellSeasons[1].lockedScreen.SetActive(false);
                    }
                }
                break;

            case 2:
                if (hellSeasons[2].isOpened)
                {
                    if (PlayerPrefs.GetInt("S2AnimHell") == 0)
                    {
                        hellSeasons[2].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S2AnimHell", 1);
                        StartCoroutine(CloseLockScreen(hellSeasons[2].lockedScreen));

                        PlayerPrefs.SetInt("LastHellSeason", 2);
                    }
                    else
                    {
                        hellSeasons[2].lockedScreen.SetActive(false);
                    }
                }
                break;

            case 3:

                if (hellSeasons[3].isOpened)
                {
                    if (PlayerPrefs.GetInt("S3AnimHell") == 0)
                    {
                        hellSeasons[3].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S3AnimHell", 1);
                        StartCoroutine(CloseLockScreen(hellSeasons[3].lockedScreen));

                        PlayerPrefs.SetInt("LastHellSeason", 3);
                    }
                    else
                    {
                        hellSeasons[3].lockedScreen.SetActive(false);
                    }
                }
                break;

            case 4:
                if (hellSeasons[4].isOpened)
                {
                    if (PlayerPrefs.GetInt("S4AnimHell") == 0)
                    {
                        hellSeasons[4].lockedScreen.GetComponent<Animator>().enabled = true;
                        PlayerPrefs.SetInt("S4AnimHell", 1);
                        StartCoroutine(CloseLockScreen(hellSeasons[4].lockedScreen));

                        PlayerPrefs.SetInt("LastHellSeason", 4);
                    }
                    else
                    {
                        hellSeasons[4].lockedScreen.SetActive(false);
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Switches from the mode panel to the season panel and changes the menu mode. It re-evaluates
    /// every hell season before stage.OpenHell runs, so lock states reflect the current
    /// PlayerPrefs. Does nothing beyond a log message until HellModeUnlock has run.
    /// </summary>
    public void OpenHellModeButton()
    {
        if (isHellSeasonOpened)
        {
            GameModesPanel.SetActive(false);
            SeasonPanel.SetActive(true);
            menuManagement.ChangeMode(1);

            CheckHellSeasonIsOpened();

            stage.OpenHell();
        }
        else
        {
            print("hell season is not opened yet!");
        }
    }

    #region SEASON OPEN CHECKERS - CLASS

    /// <summary>
    /// Runs the per-season OpenSeason and WriteValues pass with the stored TotalStarCount, adding
    /// each maxStar onto totalSeasonStarCount.
    /// </summary>
    public void CheckNormalSeasonIsOpened()
    {
      
        int TotalStarCount = PlayerPrefs.GetInt("TotalStarCount");

        for (int i = 0; i < seasons.Count; i++)
        {
            seasons[i].OpenSeason(TotalStarCount);
            seasons[i].WriteValues(i); // Calculating the scores for each level and write the value on correct level season text
            totalSeasonStarCount += seasons[i].maxStar;
        }
    }

    /// <summary>
    /// Calls OpenSeason on every hell season in list order; each one reads its own
    /// maxLevelCount-bounded keys.
    /// </summary>
    public void CheckHellSeasonIsOpened()
    {
        for(int i = 0; i < hellSeasons.Count; i++)
        {
            hellSeasons[i].OpenSeason();
        }
    }

    #endregion

    /// <summary>
    /// Repeats Start's whole calculation so the menu reflects progress made since the scene began,
    /// re-fetching MenuManagement.instance first.
    /// </summary>
    public void CalculateAgain()
    {
        menuManagement = MenuManagement.instance;

        userTotalStarCount = PlayerPrefs.GetInt("TotalStarCount");
        // Zeroed so re-summing maxStar does not double the denominator on repeated calls.
        totalSeasonStarCount = 0;

        for (int i = 0; i < seasons.Count; i++)
        {
            seasons[i].OpenSeason(userTotalStarCount);
            seasons[i].WriteValues(i);
            totalSeasonStarCount += seasons[i].maxStar;
        }

        // Opening the season at index 1 is what unlocks hell mode.
        if (seasons[1].isOpened)
        {
            HellModeUnlock();
        }

        for (int i = 0; i < bonusModes.Count; i++)
        {
            // Entry 0 checks level 10, entry 2 checks level 30, and entry 4 checks 50, which
            // CheckBonusLevel reads as 49.
            bonusModes[i].CheckBonusLevel((i + 1) * 10);
        }

        totalStarText.text = userTotalStarCount + "/" + totalSeasonStarCount;
        // Integer division truncates, for example 95 stars of 150 gives 9500 / 150 = 63. A star
        // total above the season sum would exceed 100 and is clamped below.
        calculatedProgress = (userTotalStarCount * 100 / totalSeasonStarCount);

        if (calculatedProgress > 100)
        {
            calculatedProgress = 100;
            progressText.text = ("%" + calculatedProgress);
        }
        else
        {
            progressText.text = ("%" + calculatedProgress);
        }

        progressSlider.maxValue = 100;
        progressSlider.minValue = 0;
        progressSlider.value = calculatedProgress;


        // Hell Season Progress Calculator

        userTotalHellLevelCount = 0;

        // Counts keys 1-50, the level numbers the season checks read.
        for (int i = 1; i <= 50; i++)
        {
            if (PlayerPrefs.GetInt("HellModeLevel" + i) == 1)
            {
                userTotalHellLevelCount += 1;
            }
        }

        // Fixed denominator of 50 matches the 50 keys counted above; 25 finished levels give 50.
        calculatedHellProgress = (userTotalHellLevelCount * 100 / 50);

        progressHellSlider.maxValue = 100;
        progressHellSlider.minValue = 0;
        progressHellSlider.value = calculatedHellProgress;

        progressHellText.text = "%" + calculatedHellProgress;
        // Shown as a raw count out of 50, for example "17/50".
        totalLvlText.text = userTotalHellLevelCount + "/50";
    }


    /// <summary>
    /// The same pass as CalculateAgain runs once at scene start: seasons are evaluated, hell mode
    /// is possibly unlocked, bonus modes are checked, and both bars are filled.
    /// </summary>
    private void Start()
    {
        menuManagement = MenuManagement.instance;

        userTotalStarCount = PlayerPrefs.GetInt("TotalStarCount");
        totalSeasonStarCount = 0;

        // CALCULATE PROGRESS SLIDER VALUES
        for (int i = 0; i < seasons.Count; i++)
        {
            seasons[i].OpenSeason(userTotalStarCount);
            seasons[i].WriteValues(i); // Calculating the scores for each level and write the value on correct level season text
            totalSeasonStarCount += seasons[i].maxStar;
        }


        // Must follow the season loop, since isOpened on seasons[1] is only set by OpenSeason.
        if (seasons[1].isOpened)
        {
            HellModeUnlock();
        }

        for (int i = 0; i < bonusModes.Count; i++)
        {
            bonusModes[i].CheckBonusLevel((i + 1) * 10);
        }

                totalStarText.text = userTotalStarCount + "/" + totalSeasonStarCount ;
                // Same truncating percentage as in CalculateAgain, clamped to 100.
                calculatedProgress = (userTotalStarCount * 100 / totalSeasonStarCount);

                if (calculatedProgress > 100)
                {
                    calculatedProgress = 100;
                    progressText.text = ("%" + calculatedProgress);
                }
                else
                {
                    progressText.text = ("%" + calculatedProgress);
                }

                progressSlider.maxValue = 100;
                progressSlider.minValue = 0;
                progressSlider.value = calculatedProgress;

        
        // Hell Season Progress Calculator

        for (int i = 1; i <= 50; i++)
        {
            if (PlayerPrefs.GetInt("HellModeLevel" + i) == 1)
            {
                userTotalHellLevelCount += 1;
            }
        }

        calculatedHellProgress = (userTotalHellLevelCount * 100 / 50);

        progressHellSlider.maxValue = 100;
        progressHellSlider.minValue = 0;
        progressHellSlider.value = calculatedHellProgress;

        progressHellText.text = "%" + calculatedHellProgress;
        totalLvlText.text = userTotalHellLevelCount + "/50";




    }
}
