using Belderix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of the main menu canvas. Holds the top bar with the player's cash, and the XP panel,
/// which registers itself in _XPs.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    private static MainMenuController _instance;

    public static MainMenuController Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<MainMenuController>();
            }
            return _instance;
        }
    }

    [SerializeField]
    [Header(".......Top Bar......")]
    private GameObject topBar;

    [SerializeField]
    private Text dollarsText;

    [SerializeField]
    private GameObject spendCurrencyParticles;

    [HideInInspector]
    public XPs _XPs;

    void Start()
    {
        updateDollarsText();
    }

    #region Top Bar

    public void HideTopBar()
    {
        topBar.SetActive(false);
    }

    public void ShowTopBar()
    {
        topBar.SetActive(true);
    }

    /// <summary>
    /// Shows the saved cash in the top bar.
    /// </summary>
    public void updateDollarsText()
    {
        dollarsText.text = Generic.Instance.Cash.ToString();
    }

    /// <summary>
    /// Replays the particles shown when cash is spent, by enabling their object again.
    /// </summary>
    public void showSpendCurrencyParticles()
    {
        spendCurrencyParticles.SetActive(false);
        spendCurrencyParticles.SetActive(true);
    }

    #endregion
}
