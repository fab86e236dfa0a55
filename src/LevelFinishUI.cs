/*
 * Drives the level-finish panel: hidden and shrunk at Start, then faded and popped in element by
 * element by PopIn, with a separate bullseye branch, and any screen touch while it is shown
 * restarts the game. PopIn builds a timeline by adding up delays, and the tweens call PopSound and
 * OnAlphaUpdate on this object by name. Ruby rewards appear either in that timeline or, for a
 * bullseye, after the bullseye icon has finished animating.
 */
using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelFinishUI : RGMonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelText;

    [SerializeField] private TextMeshProUGUI completeText;

    [SerializeField] private TextMeshProUGUI tapToContinue;

    [SerializeField] private TextMeshProUGUI scoreText;

    [SerializeField] private TextMeshProUGUI rubyAmountText;

    [SerializeField] private GameObject scorePanel;

    [SerializeField] private GameObject rubyIcon;

    [SerializeField] private ParticleSystem rubyParticles;
    

    private CanvasGroup _canvasGroup;

    /// <summary>
    /// The CanvasGroup on this object is cached after the first GetComponent call.
    /// </summary>
    private CanvasGroup canvasGroup
    {
        get { return _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>()); }
    }

    [SerializeField]
    private GameObject extraGemsVisual;

    [SerializeField]
    private Image bullseyeIcon;
    private void Start()
    {
		var textTransform = levelText.transform;
        // Every element starts at zero scale so PopIn's tweens can grow them to one.
        scorePanel.transform.localScale = Vector3.zero;
        rubyAmountText.transform.localScale = Vector3.zero;
        rubyIcon.transform.localScale = Vector3.zero;
        tapToContinue.transform.localScale = Vector3.zero;
        completeText.transform.localScale = Vector3.zero;
        textTransform.localScale = Vector3.zero;
        
        canvasGroup.alpha = 0;
        
        // The object is disabled right after hiding, so Update's restart check cannot fire until
        // PopIn activates it.
        gameObject.SetActive(false);
        
        bullseyeIcon.color = bullseyeIcon.color.ChangeAlpha(0f);
        // The bullseye icon starts at four times its size and transparent, then shrinks into place
        // in BullseyeIconRoutine.
        bullseyeIcon.transform.localScale = Vector3.one * 4;
        bullseyeIcon.gameObject.SetActive(false);
    }

    public void PopIn(int levelNumber, bool isBullseye)
    {
        gameObject.SetActive(true);

        // Looks one game ahead: with GameCountBeforeExtraGems at 4, the visual shows when
        // GameCount is 3, 7, 11 and so on.
        if ((GameManager.Instance.GameCount + 1) % MonoSingleton<GameManager>.Instance.Settings.GameCountBeforeExtraGems == 0)
        {
            extraGemsVisual.SetActive(true);
            extraGemsVisual.transform.localScale = Vector3.zero;
        }
        else
            extraGemsVisual.SetActive(false);
		levelText.text = string.Format("Road {0}", levelNumber);
        scoreText.text = GameManager.Instance.Score.ToString();
        rubyAmountText.text = string.Format("+{0}",(isBullseye ? MonoSingleton<GameManager>.Instance.Settings.BullseyeRubyAmount : MonoSingleton<GameManager>.Instance.Settings.NormalFinishRubyAmount));

        float delay = 1f;
        
        // The whole panel fades in over the first 0.5 s; iTween passes each value to OnAlphaUpdate
        // on this object.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f,"delay",0.0f, "easetype", iTween.EaseType.linear, "onupdate", "OnAlphaUpdate"));
        
        // Elements start popping at 1.5 s, each 0.1 s after the previous one: level text 1.5,
        // complete text 1.6, score 1.7, rubies 1.8, extra gems 1.9 and tap prompt 2.0. A bullseye
        // skips the ruby step, moving the last two to 1.8 and 1.9.
        delay += 0.5f;

        float stepRate = 0.1f;
        float popSpeed = 0.2f;
        
        PopElementIn(levelText.gameObject, popSpeed, delay);

        delay += stepRate;

        PopElementIn(completeText.gameObject, popSpeed, delay);
        
        delay += stepRate;

        PopElementIn(scorePanel.gameObject, popSpeed, delay);
        
        delay += stepRate;

        if (isBullseye == false)
        {
            // Ruby particles and sound are timed to match the ruby icon popping in.
            StartCoroutine(RubyParticleRoutine(delay));
            PopElementIn(rubyIcon, popSpeed, delay);
            PopElementIn(rubyAmountText.gameObject, popSpeed, delay);
            delay += stepRate;
        }
        
        PopElementIn(extraGemsVisual.gameObject, popSpeed, delay);
        delay += stepRate;

        PopElementIn(tapToContinue.gameObject, popSpeed, delay);

        if (isBullseye)
        {
            bullseyeIcon.gameObject.SetActive(true);
            // For a bullseye the icon starts at the same delay as the tap prompt, and the rubies
            // follow after it.
            StartCoroutine(BullseyeIconRoutine(delay));
        }
    }

    private IEnumerator BullseyeIconRoutine(float delay)
    {
        // WaitForSeconds counts scaled time, while the animation below advances by
        // TimeManager.DeltaTime.
        yield return new WaitForSeconds(delay);

        float timer = 0;
        float animTime = 0.5f;
        bool isSoundPlayed = false;
        // The base scale is the fourfold size set in Start.
        Vector3 bullseyeBaseScale = bullseyeIcon.transform.localScale;

        while (timer < animTime)
        {
            timer += TimeManager.DeltaTime;
            float t = timer / animTime;
            // The exponential ease-in keeps the icon nearly unchanged and transparent at first,
            // then brings it into place late in the 0.5 s.
            float easeT = Ease.EaseInExpo(0f, 1f, t );
            bullseyeIcon.transform.localScale = Vector3.Lerp(bullseyeBaseScale, Vector3.one, easeT);
            bullseyeIcon.color = bullseyeIcon.color.ChangeAlpha(Mathf.Lerp(0f, 1f, easeT ));
            
            // The sound fires once, on the first frame past 80% of the animation.
            if (isSoundPlayed == false && t > 0.8f)
            {
                isSoundPlayed = true;
                SoundManager.PlaySound(AudioTypes.BullseyeMenu);
            }
            
            yield return null;
        }
        
        // The last frame can push timer past animTime, so scale and alpha are set to their exact
        // end values here.
        bullseyeIcon.transform.localScale = Vector3.one;
        bullseyeIcon.color = bullseyeIcon.color.ChangeAlpha(1f);

        // Zero delay: the rubies pop right after the icon lands.
        PopElementIn(rubyIcon, 0.2f, 0);
        PopElementIn(rubyAmountText.gameObject, 0.2f, 0);
        
        StartCoroutine(RubyParticleRoutine(0));
    }

    private void PopElementIn(GameObject element, float time, float delay)
    {
        // onstarttarget makes each element's tween call PopSound on this panel object when it
        // starts.
        iTween.ScaleTo(element, iTween.Hash("scale", Vector3.one, "time", time, "onstarttarget", gameObject, "onstart", "PopSound", "delay", delay, "easetype", iTween.EaseType.easeOutBack));
    }

    private IEnumerator RubyParticleRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        rubyParticles.Play();

        SoundManager.PlaySound(AudioTypes.RubyGained);
    }

    private void OnAlphaUpdate(float val)
    {
        canvasGroup.alpha = val;
    }

    private void Update()
    {
        // Any touch restarts, including one made while elements are still popping in.
        if (InputManager.ScreenTouchDown)
        {
            GameManager.Instance.RestartGame();
        }
    }
}
